/*
 * Reveals an advanced-features expander only when the text box holds the stored code, and
 * collapses it again on the hide button. Each show attempt overwrites the text box with a status
 * message, so the code must be retyped.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvero.Model906.Diagnostics.UI.WPF.Common.Views
{
    /// <summary>
    /// Interaction logic for VisibilityInfoView.xaml
    /// </summary>
    public partial class VisibilityInfoView : UserControl
    {
        /// <summary>
        /// Matched by exact, case-sensitive string equality.
        /// </summary>
        private string validC = "<access-code>";
        public VisibilityInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Button closing
        /// </summary>
        private void hideViewButton_Click(object sender, RoutedEventArgs e)
        {
            expanderAdvancedFeatures.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Button showing
        /// </summary>
        private void showViewButton_Click(object sender, RoutedEventArgs e)
        {
            // On mismatch, including empty text, the expander's visibility stays unchanged.
            if (this.codeTextBox.Text.ToString() == validC)
            {
                expanderAdvancedFeatures.Visibility = Visibility.Visible;
                codeTextBox.Text = "Valid Code";
            }
            else codeTextBox.Text = "Invalid Code";
        }
    } 
}
