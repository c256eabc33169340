/*
 * Backs an icon picker that loads SVG icons from the server, tracks one selected icon, and lets
 * the user add or delete icons. Every server call follows the same pattern. A 401 logs the user
 * out, and a 200 is read as an ObjectResponseBody whose Status of 1 means success and whose Record
 * carries the payload. Any other Status shows the body's Message through Alert, and other HTTP
 * statuses are ignored. ViewLoaded fills the Icons collection, and UploadIcon and
 * DeleteSelectedIcon then edit it in place on the UI thread. The select, upload and delete paths
 * all share SelectedIcon.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Models;
using Newtonsoft.Json;
using RestSharp;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    [Export]
    public sealed class SelectIconViewModel : ViewModelBase
    {
        public SelectIconViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            // The command parameter becomes the selection as it is, so a null parameter clears the
            // selection.
            SelectIconCommand = new DelegateCommand<SvgIcon>((icon) =>
            {
                SelectedIcon = icon;
            });
            DeleteSelectedIconCommand = new DelegateCommand(DeleteSelectedIcon);
        }

        public ICommand ViewLoadedCommand { get; }
        public ICommand SelectIconCommand { get; }
        public ICommand DeleteSelectedIconCommand { get; }

        private SvgIcon _selectedIcon;
        public SvgIcon SelectedIcon
        {
            get => _selectedIcon;
            set
            {
                _selectedIcon = value;
                RaisePropertyChanged(nameof(SelectedIcon));
            }
        }

        /// <summary>
        /// Stays null until the first successful ViewLoaded response, which replaces it with a new
        /// collection instead of editing the old one.
        /// </summary>
        private ObservableCollection<SvgIcon> _icons;
        public ObservableCollection<SvgIcon> Icons
        {
            get => _icons;
            set
            {
                _icons = value;
                RaisePropertyChanged(nameof(Icons));
            }
        }

        private void ViewLoaded()
        {
            POSDataAccess.GetSvgIcons((rsp) =>
            {
                if (rsp.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (rsp.StatusCode == HttpStatusCode.OK)
                {
                    ObjectResponseBody responseBody = JsonConvert.DeserializeObject<ObjectResponseBody>(rsp.Content);
                    if (responseBody.Status == 1)
                    {
                        // Record is turned back into JSON text with ToString and then parsed again
                        // as an array of icons.
                        SvgIcon[] svgIcons = JsonConvert.DeserializeObject<SvgIcon[]>(responseBody.Record.ToString());
                        Icons = new ObservableCollection<SvgIcon>(svgIcons);
                    }
                    else
                    {
                        Alert(responseBody.Message);
                    }
                }
            });
        }

        public void UploadIcon(SvgIcon icon)
        {
            // On success, the server's returned copy of the icon becomes the selection and is
            // appended to Icons, not the instance that was passed in.
            POSDataAccess.UploadSvgIcon(icon, (rsp) =>
            {
                if (rsp.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (rsp.StatusCode == HttpStatusCode.OK)
                {
                    ObjectResponseBody responseBody = JsonConvert.DeserializeObject<ObjectResponseBody>(rsp.Content);
                    if (responseBody.Status == 1)
                    {
                        SvgIcon createdIcon = JsonConvert.DeserializeObject<SvgIcon>(responseBody.Record.ToString());
                        SelectedIcon = createdIcon;
                        // Invoke runs the add synchronously on the UI thread, because WPF raises
                        // an error when a bound ObservableCollection changes from another thread.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Icons.Add(createdIcon);
                        });
                    }
                    else
                    {
                        Alert(responseBody.Message);
                    }
                }
            });
        }

        private void DeleteSelectedIcon()
        {
            if (SelectedIcon == null)
            {
                Alert("No icon is selected");
                return;
            }

            // The selection is captured before the request, so the callback acts on the icon that
            // was chosen when the delete started.
            SvgIcon iconToDelete = SelectedIcon;
            POSDataAccess.DeleteSvgIcon(iconToDelete.Id, (rsp) =>
            {
                if (rsp.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (rsp.StatusCode == HttpStatusCode.OK)
                {
                    ObjectResponseBody responseBody = JsonConvert.DeserializeObject<ObjectResponseBody>(rsp.Content);
                    if (responseBody.Status == 1)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // Removes the icon that was selected when the request was sent, even
                            // if the selection changed during the request.
                            Icons.Remove(iconToDelete);
                        });
                        // The selection is cleared only if it still points at the removed icon, so
                        // a different icon picked while the request ran stays selected.
                        if (SelectedIcon == iconToDelete)
                        {
                            SelectedIcon = null;
                        }
                    }
                    else
                    {
                        Alert(responseBody.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Callbacks on any thread can call this. The dispatcher hop shows the alert on the UI
        /// thread, and every message uses the same alert arguments.
        /// </summary>
        private static void Alert(string message)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                AlertManager.ShowAlert(message, null, 2000);
            });
        }
    }
}
