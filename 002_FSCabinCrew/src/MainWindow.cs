/*
 * Main editing window for the list of crews. The list comes from DataService on startup, and each
 * crew is an item in crewsCombo. Choosing a crew fills the name box, the location label and the
 * files grid from it. Adds, removals, renames and base-path changes touch only the in-memory crews
 * list and the Crew objects in it. Nothing is written until the save button hands the whole list
 * back to DataService.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;


using FSCabinCrewCore;

namespace FSCabinCrew
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set by each in-memory change and cleared after a save.
        /// </summary>
        bool modified = false;

        List<Crew> crews = new List<Crew>();
        DataService dataService = new DataService();

        public MainWindow()
        {
            InitializeComponent();
            LoadCrews();
        }

        /// <summary>
        /// Replaces the in-memory list with the stored one and rebuilds the combo from it, so any
        /// unsaved edits are dropped.
        /// </summary>
        public void LoadCrews ()
        {
            crews = dataService.getCrewList();
            refreshCombo();
        }


        /// <summary>
        /// refreshCombo clears the combo before refilling it, which raises this handler while the
        /// combo has no items; that path collapses the detail controls until a crew is chosen
        /// again.
        /// </summary>
        private void crewsCombo_onChange(object sender, SelectionChangedEventArgs e)
        {
            if (((ComboBox)e.OriginalSource).Items.Count > 0)
            {
                // The newly selected crew; its files, name and base path fill the detail controls.
                Crew selectedCrew = (Crew)e.AddedItems[0];
                updateFilesGrid(selectedCrew);
                showDetails();
            }
            else
                hideDetails();
        }


        private void hideDetails ()
        {
            label2.Visibility = Visibility.Collapsed;
            locationLabel.Visibility = Visibility.Collapsed;
            filesGrid.Visibility = Visibility.Collapsed;
            nameLabel.Visibility = Visibility.Collapsed;
            label3.Visibility = Visibility.Collapsed;
            updateLink.Visibility = Visibility.Collapsed;
        }

        private void showDetails()
        {
            label2.Visibility = Visibility.Visible;
            locationLabel.Visibility = Visibility.Visible;
            filesGrid.Visibility = Visibility.Visible;
            nameLabel.Visibility = Visibility.Visible;
            label3.Visibility = Visibility.Visible;
            updateLink.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The combo items are the Crew objects themselves, so SelectedItem can be cast back to
        /// Crew, and edits to it change the same entry in crews.
        /// </summary>
        private void refreshCombo ()
        {
            crewsCombo.Items.Clear();
            foreach (Crew c in crews)
                crewsCombo.Items.Add(c);
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            // Modal; when the user creates a crew, NewCrew calls editNewCrew on this window before
            // it closes.
            NewCrew newWindow = new NewCrew(this);
            newWindow.ShowDialog();
        }

        /// <summary>
        /// Appends the crew and rebuilds the combo, which hides the details; selecting the crew
        /// afterwards runs crewsCombo_onChange to show them again.
        /// </summary>
        internal void editNewCrew(Crew crew)
        {
            crews.Add(crew);
            refreshCombo();
            crewsCombo.SelectedItem = crew; //if we don't do this, the label below won't update
            // Setting the text raises nameLabel_changed, which writes the same name back to the
            // selected crew.
            nameLabel.Text = crew.Name;

            modified = true;
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("All changes will be saved. Are you sure?", "Save changes", MessageBoxButton.YesNo);

            if (result == MessageBoxResult.Yes)
            {
                // The whole list is written in one call; refreshCombo then clears the selection,
                // so the details stay hidden until a crew is picked.
                dataService.saveCrewList(crews);
                refreshCombo();
                modified = false;
            }
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Are you sure you want to remove the selected crew?", "Remove crew", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                if (crewsCombo.SelectedItem != null)
                {
                    Crew c = (Crew)crewsCombo.SelectedItem;
                    // Removal is in memory only; the stored list keeps the crew until the next
                    // save.
                    crews.Remove(c);
                    refreshCombo();
                    modified = true;
                }
            }
        }

        /// <summary>
        /// Each keystroke renames the selected crew in memory.
        /// </summary>
        private void nameLabel_changed(object sender, TextChangedEventArgs e)
        {
            Crew c = (Crew)crewsCombo.SelectedItem;
            c.Name = nameLabel.Text;
        }

        private void updateLink_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                Crew c = (Crew)crewsCombo.SelectedItem;
                // Only the selected crew's path changes, and the grid is then rebuilt from its
                // getStatus result.
                c.BasePath = dialog.SelectedPath;
                updateFilesGrid(c);
            }
        }

        private void updateFilesGrid (Crew crew)
        {
            // The columns come from the CrewFile properties because AutoGenerateColumns is on.
            List<CrewFile> files = crew.getStatus();
            filesGrid.ItemsSource = files;
            filesGrid.AutoGenerateColumns = true;
            nameLabel.Text = crew.Name;
            locationLabel.Content = crew.BasePath;
        }
    }
}
