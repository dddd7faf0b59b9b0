#pragma warning disable 1591

using System;
using System.IO;
using System.Windows;

namespace ModuleInstaller {
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #line 9 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Label label3;
        
        #line default
        #line hidden
        
        
        #line 11 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TextBlock textBlock1;
        
        #line default
        #line hidden
        
        
        #line 15 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button button1;
        
        #line default
        #line hidden
        
        
        #line 16 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button button2;
        
        #line default
        #line hidden
        
        
        #line 18 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button button3;
        
        #line default
        #line hidden
        
        
        #line 25 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.CheckBox checkBox1;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        public MainWindow() {
            this.InitializeComponent();
        }
        
        private void button1_Click(object sender, System.Windows.RoutedEventArgs e) {
            changeAutostartConfiguration(true, checkBox1.IsChecked.Value);
        }
        
        private void button2_Click(object sender, System.Windows.RoutedEventArgs e) {
            changeAutostartConfiguration(false, checkBox1.IsChecked.Value);
        }
        
        private void changeAutostartConfiguration(bool activate, bool manual) {
            FSConfigUtility fsconfig = new FSConfigUtility();
            string installationDir = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            string fscabincrewmodulePath = installationDir + "\\fscabincrewmodule.exe";
            string fsConfigFileBasePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Microsoft\\FSX";
            string fsConfigFilePath = fsConfigFileBasePath + "\\EXE.xml";

            //manually configure FSX's configuration file
            if (manual)
            {
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.FileName = "EXE";
                openFileDialog.DefaultExt = ".xml";
                openFileDialog.InitialDirectory = fsConfigFileBasePath;
                openFileDialog.Filter = "FSX configuration file (.xml)|*.xml";
                bool? result = openFileDialog.ShowDialog();
                if (result == true)
                {
                    fsConfigFilePath = openFileDialog.FileName;
                }
                else
                {
                    MessageBox.Show("Selected file is not valid!");
                    return;
                }
            }

            if (!File.Exists(fsConfigFilePath))
            {
                if (activate)
                {
                    if (!Directory.Exists(fsConfigFileBasePath))
                    {
                        Directory.CreateDirectory(fsConfigFileBasePath);
                    }
                    fsconfig.ActivateAutoStartFromScratch(fsConfigFilePath, fscabincrewmodulePath);
                    MessageBox.Show("FSX configuration file has been successfully updated!");
                    return;
                }
            }

            if (File.Exists(fsConfigFilePath))
            {
                try
                {
                    if (activate)
                    {
                        fsconfig.ActivateAutoStart(fsConfigFilePath, fscabincrewmodulePath, null);
                        MessageBox.Show("FSX configuration file has been successfully updated!");
                    }
                    else
                    {
                        fsconfig.DeactivateAutoStart(fsConfigFilePath);
                        MessageBox.Show("FSX configuration file has been successfully updated!");
                    }
                }
                catch (ControlledError ce)
                {
                    MessageBox.Show(ce.Message);
                }
                catch (Exception)
                {
                    MessageBox.Show("An error has occurred updating FSX configuration file!");
                }
            }
            else
            {
                MessageBox.Show("FSX Configuration file couldn't be found!");
            }
        }

        private void button3_Click(object sender, System.Windows.RoutedEventArgs e) {
            App.Current.Shutdown();
        }

        private void checkBox1_Checked(object sender, System.Windows.RoutedEventArgs e) {

        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/ModuleInstaller;component/mainwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\MainWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.label3 = ((System.Windows.Controls.Label)(target));
            return;
            case 2:
            this.textBlock1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 3:
            this.button1 = ((System.Windows.Controls.Button)(target));
            
            #line 15 "..\..\MainWindow.xaml"
            this.button1.Click += new System.Windows.RoutedEventHandler(this.button1_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.button2 = ((System.Windows.Controls.Button)(target));
            
            #line 16 "..\..\MainWindow.xaml"
            this.button2.Click += new System.Windows.RoutedEventHandler(this.button2_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            this.button3 = ((System.Windows.Controls.Button)(target));
            
            #line 18 "..\..\MainWindow.xaml"
            this.button3.Click += new System.Windows.RoutedEventHandler(this.button3_Click);
            
            #line default
            #line hidden
            return;
            case 6:
            this.checkBox1 = ((System.Windows.Controls.CheckBox)(target));
            
            #line 25 "..\..\MainWindow.xaml"
            this.checkBox1.Checked += new System.Windows.RoutedEventHandler(this.checkBox1_Checked);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
