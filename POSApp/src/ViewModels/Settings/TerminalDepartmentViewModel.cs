/*
 * Exposes a bindable collection of terminal department settings and the commands a view binds to.
 * The load command sets Settings to a new empty collection each time it runs, so any earlier items
 * are dropped and bound lists see a single property change.
 */
using POSApp.Data.DataModels.Settings;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;

namespace POSApp.ViewModels.Settings
{
  public class TerminalDepartmentViewModel : ViewModelBase
  {
    #region Decloration

    private ObservableCollection<TerminalDepartmentSetting> _Settings;

    #endregion


    #region Properties

    public ObservableCollection<TerminalDepartmentSetting> Settings { get { return _Settings; } set { _Settings = value; RaisePropertyChanged("Settings"); } }

    public ICommand TogelDepartmentCommand { get; set; }
    public ICommand OnLoadCommand { get; set; }

    #endregion

    #region Constructor
    public TerminalDepartmentViewModel()
    {
      // The generic command hands the view's command parameter through as an object.
      TogelDepartmentCommand = new DelegateCommand<object>(TogelDepartment);
      OnLoadCommand = new DelegateCommand(OnLoad);
    }
    #endregion

    #region Methods

    private void OnLoad()
    {
      // Assigning a new collection, rather than clearing the old one, raises the Settings change
      // so bindings pick up the new instance.
      Settings = new ObservableCollection<TerminalDepartmentSetting>();
    }
    private void TogelDepartment(object isShow)
    {
    }
    #endregion

  }
}
