/*
 * Main window; its constructor only builds the empty layout from the designer partial.
 */
using System;
using System.Windows.Forms;


namespace DalneBex
{
    public partial class frmPrincipal : Form
    {
        public frmPrincipal()
        {
            // Sets the 284 by 264 client size and title.
            InitializeComponent();
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {

        }
    }
}
