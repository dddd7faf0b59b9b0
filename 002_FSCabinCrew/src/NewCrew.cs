/*
 * Modal form that builds a new Crew from a typed name and a folder picked with the WinForms folder
 * browser, then hands it to the owning MainWindow through editNewCrew. The chosen folder is kept
 * only as the Content of crewBaseLocation. Creating is refused until the name is non-blank and
 * that folder exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using FSCabinCrewCore;

namespace FSCabinCrew
{
    /// <summary>
    /// Interaction logic for NewCrew.xaml
    /// </summary>
    public partial class NewCrew : Window
    {
        MainWindow main;
        public NewCrew(MainWindow main)
        {
            InitializeComponent();
            this.main = main;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void newBtn_Click(object sender, RoutedEventArgs e)
        {
            // Reads the path from the label's content, which update_click sets when a folder is
            // chosen.
            String path = (String)crewBaseLocation.Content;

            // Whitespace-only names are rejected, but the crew receives the untrimmed text.
            if (crewName.Text.Trim().Length < 1)
            {
                MessageBox.Show("You must specify a name for the crew!");
                return;
            }

            // Directory.Exists returns false for null, so pressing create before picking a folder
            // stops here.
            if(!System.IO.Directory.Exists(path))
            {
                MessageBox.Show("Crew base directory doesn't exists! Please select a valid directory!");
                return;
            }

            Crew temp = new Crew(crewName.Text, (String)crewBaseLocation.Content);
            // Adds the crew to the main window's unsaved list and selects it there.
            main.editNewCrew(temp);
            Close();
        }

        private void update_click(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            // Cancelling the browser leaves the previous location unchanged.
            if (result == System.Windows.Forms.DialogResult.OK)
                crewBaseLocation.Content = dialog.SelectedPath;
        }
    }
}
