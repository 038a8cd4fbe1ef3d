/*
 * Shows a yes/no confirmation box with a question icon and returns the button the user pressed.
 */
using System.Windows.Forms;

namespace DrasaRia.Common
{
    public static class DrasaRiaMessageBox
    {
        public static DialogResult ShowConfirmMsg(string text, string caption)
        {
            return MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
    }
}
