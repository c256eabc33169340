/*
 * Code-behind for the landing screen, whose DataContext is the MEF-imported LandingViewModel. When
 * the control loads it runs the view model's ViewLoadedCommand, which puts the top menu into its
 * region. The Course and ClubLogo setters push data into the same view model, and a logo image
 * that fails to load falls back to a bundled default.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;


using System;
using System.ComponentModel.Composition;
using POSApp.Data.Repository;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Net.Sockets;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Views;
using System.Security.Policy;
using System.Xml.XPath;
using System.IO.Ports;
using System.Printing;
using Newtonsoft.Json;

namespace POSApp
{
    /// <summary>
    /// Interaction logic for LandingView.xaml
    /// </summary>
    [Export]
    public partial class LandingView : UserControl, IPartImportsSatisfiedNotification
    {
        Course course;

        public Course Course
        {
            get
            {
                return course;
            }
            set
            {
                course = value;
                // The assigned course is not passed on; GetCourseName re-reads the club, and this
                // line throws if the view model has not been imported yet.
                viewModel.GetCourseName();
            }
        }

        string clubLogo;
        public string ClubLogo
        {
            get
            {
                return clubLogo;
            }
            set
            {
                clubLogo = value;
               viewModel.ClubLogo = value;
            }
        }
        public LandingView()
        {
            InitializeComponent();
            Loaded += (sender, e) => viewModel?.ViewLoadedCommand.Execute(null);
        }
        [Import]
        public LandingViewModel viewModel
        {
            // The view model lives only in DataContext, so importing it also makes it the binding
            // source for the XAML.
            get { return this.DataContext as LandingViewModel; }
            set { this.DataContext = value; }
        }

        public void OnImportsSatisfied()
        {
            // you can use this method as the [constructor] for your class
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes the whole application, not just this view.
            Application.Current.Shutdown();
        }

        private void Logo_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            var image = sender as Image;
            if (image != null)
            {
                var defaultLogoSource = new BitmapImage(new Uri(@"/Images/new_JS.png", UriKind.Relative));
                image.Source = defaultLogoSource;
            }
        }
    }
}
