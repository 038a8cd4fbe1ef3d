/*
 * A login dialog built in code. It checks the user id and password through UserBLL and closes with
 * DialogResult.OK only on a match; Exit closes it without setting a result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DrasaRia.SysManage.BLL;

namespace DrasaRia.MainMenu
{
    /// <summary>
    /// 登录
    /// </summary>
    public class FrmLogin : Form
    {
        private TextBox txtUserId = new TextBox { Left = 90, Top = 20, Width = 160 };
        private TextBox txtPassword = new TextBox { Left = 90, Top = 55, Width = 160, PasswordChar = '*' };

        public FrmLogin()
        {
            Text = "登录";
            ClientSize = new Size(280, 135);
            StartPosition = FormStartPosition.CenterScreen;
            Button btnLogin = new Button { Text = "登录", Left = 90, Top = 95 };
            Button btnExit = new Button { Text = "退出", Left = 175, Top = 95 };
            btnLogin.Click += btnLogin_Click;
            btnExit.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { new Label { Text = "用户名", Left = 20, Top = 23, AutoSize = true }, txtUserId,
                new Label { Text = "密码", Left = 20, Top = 58, AutoSize = true }, txtPassword, btnLogin, btnExit });
            // Pressing Enter in either box triggers login.
            AcceptButton = btnLogin;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // A blank user id is rejected before any database call. The user id is trimmed but the
            // password is passed as typed, so it may be empty.
            if (txtUserId.Text.Trim() == "")
            {
                MessageBox.Show("请输入用户名", "温馨提示");
            }
            else if (UserBLL.GetInstance().Login(txtUserId.Text.Trim(), txtPassword.Text))
            {
                // OK is set before Close so that the form's result reports success.
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                MessageBox.Show("用户名或密码错误", "温馨提示");
            }
        }
    }
}
