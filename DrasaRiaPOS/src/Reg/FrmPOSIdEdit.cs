/*
 * A dialog that registers this machine as a terminal. It takes a POS number, records it with the
 * machine's MAC and IPv4 address via POSClientBLL.Add, and sets DialogResult.OK on success.
 * SetData fills the box in advance, and GetData returns the trimmed entry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DrasaRia.Common;
using DrasaRia.SysManage.BLL;
using DrasaRia.SysManage.Entity;

namespace DrasaRia.Reg
{
    /// <summary>
    /// 本机未注册时输入POS号
    /// </summary>
    public class FrmPOSIdEdit : Form
    {
        private TextBox txtPOSId = new TextBox { Left = 90, Top = 20, Width = 160 };

        public FrmPOSIdEdit()
        {
            Text = "POS注册";
            ClientSize = new Size(280, 100);
            Button btnOK = new Button { Text = "确定", Left = 90, Top = 60 };
            // When the form is shown modally, clicking this button closes it with Cancel through
            // its DialogResult.
            Button btnCancel = new Button { Text = "取消", Left = 175, Top = 60, DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { new Label { Text = "POS号", Left = 20, Top = 23, AutoSize = true }, txtPOSId, btnOK, btnCancel });
        }

        public void SetData(string posId)
        {
            txtPOSId.Text = posId;
        }

        public string GetData()
        {
            return txtPOSId.Text.Trim();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (GetData() == "")
            {
                MessageBox.Show("请输入POS号", "温馨提示");
                return;
            }
            // The MAC and IP are read at the moment of registration, and either one is "" if it is
            // not found.
            POSClientMaster model = new POSClientMaster { POSId = GetData(), CUP = SysConfig.GetMacAddress(), POSIP = SysConfig.GetLocalIP() };
            // A failed insert, such as a POS number already in the table, keeps the dialog open so
            // the user can enter another.
            if (POSClientBLL.GetInstance().Add(model).IsSuccess)
            {
                // On a modally shown form, setting DialogResult also closes it.
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show("保存失败,该POS号可能已被使用", "温馨提示");
            }
        }
    }
}
