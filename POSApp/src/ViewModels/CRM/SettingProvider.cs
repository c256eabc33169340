/*
 * Gathers the session values that service calls need from RestConfig and ApplicationData. Each
 * read of Settings builds a new SessionSettings from the values at that moment, and the nested
 * classes give it its shape.
 */
using POSApp.Config;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// The settings the club's service API calls need, read from the current session: the API end
    /// point and token, the selected club and the signed-in user.
    /// </summary>
    public static class SettingProvider
    {
        public static SessionSettings Settings
        {
            get
            {
                // The object is rebuilt on every get, so changes made to a returned instance are
                // never kept. ClubId is null when no course or club is selected, and UserID is
                // null when no user is signed in.
                return new SessionSettings
                {
                    POSSetting = new POSSettingValues { BaseUrl = RestConfig.EndPoint, WebApiPort = string.Empty, SecurityToken = RestConfig.APIUserTokenValue },
                    ClubAreaSetting = new ClubAreaSettingValues { ClubId = ApplicationData.Instance.SelectedCourse?.Club?.ClubId.ToString() },
                    LoginUserDetail = new LoginUserDetailValues { UserInfo = new UserInfoValues { UserID = ApplicationData.Instance.CurrentUser?.Id } },
                };
            }
        }

        public class SessionSettings
        {
            public POSSettingValues POSSetting { get; set; }
            public ClubAreaSettingValues ClubAreaSetting { get; set; }
            public LoginUserDetailValues LoginUserDetail { get; set; }
        }

        public class POSSettingValues
        {
            public string BaseUrl { get; set; }
            /// <summary>
            /// Always empty here; BaseUrl already holds the whole endpoint.
            /// </summary>
            public string WebApiPort { get; set; }
            public string SecurityToken { get; set; }
        }

        public class ClubAreaSettingValues
        {
            public string ClubId { get; set; }
        }

        public class LoginUserDetailValues
        {
            public UserInfoValues UserInfo { get; set; }
        }

        public class UserInfoValues
        {
            public string UserID { get; set; }
        }
    }
}
