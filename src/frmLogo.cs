using System.Drawing;
using System.Windows.Forms;

namespace Asiter
{
    /// <summary>
    /// The splash: a borderless window in the middle of the screen showing the logo.
    /// </summary>
    public class frmLogo : Form
    {
        public frmLogo(Bitmap logo)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = logo.Size;
            BackgroundImage = logo;
        }
    }
}
