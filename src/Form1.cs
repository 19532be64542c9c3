using System;
using System.Windows.Forms;


namespace DalneBex
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            // Applies the designer layout; keep it first in the constructor.
            InitializeComponent();
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {

        }
    }
}
