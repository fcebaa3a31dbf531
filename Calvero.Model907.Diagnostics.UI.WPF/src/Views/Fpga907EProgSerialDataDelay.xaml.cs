/*
 * Writes a programmable delay for one of four serial channels. Each channel's click handler reads
 * its text box, checks the text with ValidateByte and then the parsed value with
 * ValidateSerChDelay, and only when both pass hands the channel number and byte to
 * WriteSerChProgrammableDelay on the Fpga907E2 held in DataContext. A failed check shows a message
 * box and skips the write. The button is disabled while its handler runs.
 */
using System.Windows;
using System.Windows.Controls;
using Calvero.Model907.Diagnostics.Models;

namespace Calvero.Model907.Diagnostics.UI.WPF.Common.Views
{
    /// <summary>
    /// Interaction logic for Fpga907EProgSerialDataDelay.xaml
    /// </summary>
    public partial class Fpga907EProgSerialDataDelay : UserControl
    {
        #region  Config Constrains

        /// <summary>
        /// Lowest accepted delay; it is the bound checked in ValidateSerChDelay and also the lower
        /// end quoted in ValidateByte's message, so changing it changes both.
        /// </summary>
        private byte MinDelay = 1;
        #endregion

        #region  Constructor
        public Fpga907EProgSerialDataDelay()
        {
            InitializeComponent();
        }
        #endregion
        
        #region Feature-Panel Button Click Handlers

        /// <summary>
        /// Handles the writeDataToSerCh1_Click event.
        /// Processes the write operation for serial channel 1.
        /// </summary>
        private void writeDataToSerCh1_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until the end of the handler, including while a validation
            // message box is open.
            WrSerCh1_Button.IsEnabled = false;
           
            string str = serCh1_TextBox.Text;
            int ch = 1;
            byte val =0;
            // Convert.ToByte below runs only after ValidateByte has shown that the text parses as
            // a byte, so out-of-range text such as "300" is turned away here rather than reaching
            // the conversion.
            if (ValidateByte(str)) {
            val = System.Convert.ToByte(str);

                // Parsing alone accepts 0, so this second check compares against MinDelay; "0"
                // gets a message and no write.
                if (ValidateSerChDelay(val))
                {
                    ((Fpga907E2)base.DataContext).WriteSerChProgrammableDelay(ch, val);
                }
            }
            WrSerCh1_Button.IsEnabled = true;
        }

        /// <summary>
        /// Handles the writeDataToSerCh2_Click event.
        /// Processes the write operation for serial channel 2.
        /// </summary>
        private void writeDataToSerCh2_Click(object sender, RoutedEventArgs e)
        {
            WrSerCh2_Button.IsEnabled = false;
            string str = serCh2_TextBox.Text;
            int ch = 2;
            byte val =0;
            if (ValidateByte(str)) {
            val = System.Convert.ToByte(str);

                if (ValidateSerChDelay(val))
                {
                    ((Fpga907E2)base.DataContext).WriteSerChProgrammableDelay(ch, val);
                }
            }
            WrSerCh2_Button.IsEnabled = true;
        }

        /// <summary>
        /// Handles the writeDataToSerCh3_Click event.
        /// Processes the write operation for serial channel 3.
        /// </summary>
        private void writeDataToSerCh3_Click(object sender, RoutedEventArgs e)
        {
            WrSerCh3_Button.IsEnabled = false;

             string str = serCh3_TextBox.Text;
            int ch = 3;
            byte val =0;
            if (ValidateByte(str)) {
            val = System.Convert.ToByte(str);

                if (ValidateSerChDelay(val))
                {
                    ((Fpga907E2)base.DataContext).WriteSerChProgrammableDelay(ch, val);
                }
            }
            WrSerCh3_Button.IsEnabled = true;
        }

        /// <summary>
        /// Handles the writeDataToSerCh4_Click event.
        /// Processes the write operation for serial channel 4.
        /// </summary>
        private void writeDataToSerCh4_Click(object sender, RoutedEventArgs e)
        {
            WrSerCh4_Button.IsEnabled = false;
            string str = serCh4_TextBox.Text;
            int ch = 4;
            byte val =0;
            if (ValidateByte(str)) {
            val = System.Convert.ToByte(str);

                if (ValidateSerChDelay(val))
                {
                    ((Fpga907E2)base.DataContext).WriteSerChProgrammableDelay(ch, val);
                }
            }
            WrSerCh4_Button.IsEnabled = true;
        }
        #endregion
        
        #region Helper Methods to Validate Prog Delay

   /// <summary>
   /// Accepts any text that byte.TryParse reads as 0 to 255: "12" passes, while "-1", "256" and
   /// "1.5" fail with the range message and empty text fails with its own message.
   /// </summary>
   public bool ValidateByte(string str) {
   if (string.IsNullOrEmpty(str))
        {
        MessageBox.Show("Please enter a value.");
        return false;
        }
        
    byte val1;
    if (!byte.TryParse(str, out val1))
        {
        MessageBox.Show("The value must be a valid DEC number ("+MinDelay+"-255).");
        return false;
        }
        return true;
   }
        /// <summary>
        /// Only the lower bound needs checking, since a byte can never exceed 255.
        /// </summary>
        public bool ValidateSerChDelay(byte chDelay)
        {
            if (chDelay < MinDelay)
            {
                MessageBox.Show("Value must be >= " + MinDelay);
                return false;
            }            
            return true;
        }

        #endregion

    }
}
