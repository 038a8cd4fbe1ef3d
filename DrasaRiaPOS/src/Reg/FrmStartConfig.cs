/*
 * A first-run dialog for the store's id and name. Both are required and trimmed, and they are
 * saved as a StoreMaster row before the dialog reports OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DrasaRia.SysManage.BLL;
using DrasaRia.SysManage.Entity;

namespace DrasaRia.Reg
{
    /// <summary>
    /// 首次运行:设置本店资料
    /// </summary>
    public class FrmStartConfig : Form
    {
        private TextBox txtStoreId = new TextBox { Left = 90, Top = 20, Width = 160 };
        private TextBox txtStoreName = new TextBox { Left = 90, Top = 55, Width = 160 };

        public FrmStartConfig()
        {
            Text = "门店设置";
            ClientSize = new Size(280, 135);
            Button btnOK = new Button { Text = "确定", Left = 90, Top = 95 };
            Button btnCancel = new Button { Text = "取消", Left = 175, Top = 95, DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { new Label { Text = "门店编号", Left = 20, Top = 23, AutoSize = true }, txtStoreId,
                new Label { Text = "门店名称", Left = 20, Top = 58, AutoSize = true }, txtStoreName, btnOK, btnCancel });
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Entries made only of spaces count as empty.
            if (txtStoreId.Text.Trim() == "" || txtStoreName.Text.Trim() == "")
            {
                MessageBox.Show("门店编号和门店名称不能为空", "温馨提示");
                return;
            }
            StoreBLL.GetInstance().Add(new StoreMaster { StoreId = txtStoreId.Text.Trim(), StoreName = txtStoreName.Text.Trim() });
            // On a modally shown form, setting DialogResult closes it after the Add call.
            DialogResult = DialogResult.OK;
        }
    }
}
