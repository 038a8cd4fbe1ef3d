/*
 * A settings dialog for the SQL Server connection string and the POS type. TestConection tries to
 * open the typed string and, only if that works, puts it into SQLHelper.ConnectionString. The OK
 * button saves both values to the [POS] section of Sys.ini without testing them, and
 * SetConfigeData fills the boxes from loaded settings.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using DrasaRia.Common;

namespace DrasaRia.TData
{
    /// <summary>
    /// SQL Server连接设置
    /// </summary>
    public class FrmConfige : Form
    {
        private TextBox txtConnectionString = new TextBox { Left = 100, Top = 20, Width = 360 };
        private TextBox txtPosType = new TextBox { Left = 100, Top = 55, Width = 60 };

        public FrmConfige()
        {
            Text = "数据库设置";
            ClientSize = new Size(490, 135);
            Button btnOK = new Button { Text = "确定", Left = 290, Top = 95 };
            Button btnCancel = new Button { Text = "取消", Left = 375, Top = 95, DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { new Label { Text = "连接字符串", Left = 10, Top = 23, AutoSize = true }, txtConnectionString,
                new Label { Text = "POS类型(A/M)", Left = 10, Top = 58, AutoSize = true }, txtPosType, btnOK, btnCancel });
        }

        public string PosType
        {
            // This value is trimmed, while the connection string is used untrimmed.
            get { return txtPosType.Text.Trim(); }
        }

        public void SetConfigeData(SysINIData data)
        {
            txtConnectionString.Text = data.ConnectionString;
            txtPosType.Text = data.PosType;
        }

        /// <summary>
        /// 连接成功时把连接字符串交给SQLHelper
        /// </summary>
        public bool TestConection()
        {
            try
            {
                // The test always uses SqlConnection, whatever SQLHelper.DBType is set to. A
                // malformed string throws in the constructor, and that exception is caught below
                // as well.
                using (SqlConnection conn = new SqlConnection(txtConnectionString.Text))
                {
                    conn.Open();
                }
            }
            catch (Exception)
            {
                // On failure, SQLHelper.ConnectionString keeps its previous value.
                return false;
            }
            SQLHelper.ConnectionString = txtConnectionString.Text;
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Each write re-reads and rewrites Sys.ini, and any missing [POS] section is created.
            INIFile.GetInstance().IniWriteValue("POS", INIType.ConnectionString, txtConnectionString.Text);
            INIFile.GetInstance().IniWriteValue("POS", INIType.PosType, PosType);
            DialogResult = DialogResult.OK;
        }
    }
}
