using System.Windows;
using System.Windows.Controls;
using Calvero.Model907.Diagnostics.Models;

namespace Calvero.Model907.Diagnostics.UI.WPF.Common.Views
{
    /// <summary>
    /// Interaction logic for Fpga907E2DipSw2ControlView.xaml
    /// </summary>
    public partial class Fpga907E2DipSw2ControlView : UserControl
    {

        /// <summary>
        /// Constructs the view for dip switch 2 settings.
        /// </summary>
        public Fpga907E2DipSw2ControlView()
        {
            // Every handler in this view casts DataContext to Fpga907E2, so the view must be given
            // that model before any button is clicked. Any other DataContext makes the cast throw.
            InitializeComponent();
        }
        
        #region Fields

        // Variables to store the dipswitch number, On ans Off and Numer and ON OFF
        private int dipSwNum = 2; // Dip switch number (1-4)
        /// <summary>
        /// Left unset, so it takes the int default of 0. Each pin number maps to its offset minus
        /// one: pin 1 is offset 0 and pin 8 is offset 7. Pins 2 to 8 below set their offsets
        /// explicitly to keep this mapping.
        /// </summary>
        private int swPin1; // Switch offset of Dip (0-7)
        /// <summary>
        /// These offsets are passed unchanged to WriteSwSetting together with dipSwNum. Changing
        /// one value moves that pair of On and Off buttons to a different switch position.
        /// </summary>
        private int swPin2 = 1;
        private int swPin3 = 2;
        private int swPin4 = 3;
        private int swPin5 = 4;
        private int swPin6 = 5;
        private int swPin7 = 6;
        private int swPin8 = 7;
        /// <summary>
        /// Both handlers of each pin share these two flags, so every write sends either true for On
        /// or false for Off. No other state is sent, and nothing here reads the switch back.
        /// Clicking the same button twice simply writes the same setting again.
        /// </summary>
        private bool swOn = true;
        private bool swOff = false; // Switch setting (On = true, Off = false)

        #endregion

        #region Event Handlers - Feature Panel Buttons

        /// <summary>
        /// Handles the click event for switch ofset 0.
        /// </summary>
        private void sw_Pin1_On_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin1, swOn);
        }

        /// <summary>
        /// Handles the click event for switch ofset 0.
        /// </summary>
        private void sw_Pin1_Off_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin1, swOff);
        }

        /// <summary>
        /// Handles the click event for switch ofset 1.
        /// </summary>
        private void sw_Pin2_On_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin2, swOn);
        }

        /// <summary>
        /// Handles the click event for switch ofset 1.
        /// </summary>
        private void sw_Pin2_Off_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin2, swOff);
        }

        /// <summary>
        /// Handles the click event for switch ofset 2.
        /// </summary>
        private void sw_Pin3_On_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin3, swOn);
        }

        /// <summary>
        /// Handles the click event for switch ofset 2.
        /// </summary>
        private void sw_Pin3_Off_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin3, swOff);
        }

        /// <summary>
        /// Handles the click event for switch ofset 3.
        /// </summary>
        private void sw_Pin4_On_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin4, swOn);
        }

        /// <summary>
        /// Handles the click event for switch ofset 3.
        /// </summary>
        private void sw_Pin4_Off_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin4, swOff);
        }

        /// <summary>
        /// Handles the click event for switch ofset 4.
        /// </summary>
        private void sw_Pin5_On_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin5, swOn);
        }

        /// <summary>
        /// Handles the click event for switch ofset 4.
        /// </summary>
        private void sw_Pin5_Off_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin5, swOff);
        }

        /// <summary>
        /// Handles the click event for switch ofset 5.
        /// </summary>
        private void sw_Pin6_On_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin6, swOn);
        }

        /// <summary>
        /// Handles the click event for switch ofset 5.
        /// </summary>
        private void sw_Pin6_Off_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin6, swOff);
        }

        /// <summary>
        /// Handles the click event for switch ofset 6.
        /// </summary>
        private void sw_Pin7_On_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin7, swOn);
        }

        /// <summary>
        /// Handles the click event for switch ofset 6.
        /// </summary>
        private void sw_Pin7_Off_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin7, swOff);
        }

        /// <summary>
        /// Handles the click event for switch ofset 7.
        /// </summary>
        private void sw_Pin8_On_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin8, swOn);
        }

        /// <summary>
        /// Handles the click event for switch ofset 7.
        /// </summary>
        private void sw_Pin8_Off_Click(object sender, RoutedEventArgs e)
        {
            ((Fpga907E2)base.DataContext).WriteSwSetting(dipSwNum, swPin8, swOff);
        }

        #endregion

    }
}
