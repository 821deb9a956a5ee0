/*
 * The form CheckProgramVersion builds while it downloads the controller program.
 */
using System.Windows.Forms;

namespace WelriNia
{
    public class GalilFirmwareUpdateForm : Form
    {
    }
}
