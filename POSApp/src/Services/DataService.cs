using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Printing;
using POSApp.Data.Repository;
using POSApp.Services.Interfaces.Data;

namespace POSApp.Services
{
    /// <summary>
    /// Reads what the terminal keeps locally (the stored management company, club and course)
    /// and the course users from the club API. The terminal has no provisioning database of its
    /// own, so the provisioning, printer and signage lookups find nothing and return null, and
    /// their callers skip those steps.
    /// </summary>
    public class DataService : IDataService
    {
        public Task<Course> GetCourseAsync(int courseId)
        {
            return Task.Run(() => GetCourses()?.FirstOrDefault(c => c.ID == courseId.ToString()));
        }

        public Task<CourseVariable> GetCourseVariablesAsync(int? courseId)
        {
            return Task.Run(() =>
            {
                var course = DataAccess.GetSelectedCourse();
                if (course == null || (courseId != null && course.ID != courseId))
                    return null;
                return new CourseVariable { CourseName = course.COURSE_NAME };
            });
        }

        public IEnumerable<Course> GetCourses()
        {
            var companies = DataAccess.GetManagementCompany();
            return companies?.Where(m => m.Clubs != null).SelectMany(m => m.Clubs)
                .Where(c => c.Courses != null).SelectMany(c => c.Courses).ToList();
        }

        public IEnumerable<TerminalLocation> GetTerminalLocations()
        {
            return null;
        }

        /// <summary>
        /// Waits for the club API's user list of the stored club.
        /// </summary>
        public ObservableCollectionExt<CourseUser> GetCourseUsers()
        {
            var club = DataAccess.GetClub();
            if (club == null)
                return null;
            var result = new TaskCompletionSource<ObservableCollectionExt<CourseUser>>();
            DataAccess.GetCourseUsers(club.ClubId, response =>
            {
                CourseUsersResponse body = null;
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    body = JsonConvert.DeserializeObject<CourseUsersResponse>(response.Content);
                result.SetResult(body?.Record == null ? null : new ObservableCollectionExt<CourseUser>(body.Record));
            });
            return result.Task.Result;
        }

        public IEnumerable<Setting> GetSettings()
        {
            return DataAccess.GetSelectedCourse()?.Setting;
        }

        public IEnumerable<PrintGroup> GetPrintGroups()
        {
            return null;
        }

        public IEnumerable<Printer> GetPrinters()
        {
            return null;
        }

        public List<PrinterConnection> GetPrinterConnections(int printGroupNameId)
        {
            return null;
        }

        public IEnumerable<PrintMessage> GetPrintMessages()
        {
            return null;
        }

        public Task<IEnumerable<SignageImage>> GetImagesForTerminalAsync(int? terminalId)
        {
            return Task.FromResult<IEnumerable<SignageImage>>(null);
        }

        public IEnumerable<TermExtPricing> GetExtPricingForTermNo(int termNo)
        {
            return new List<TermExtPricing>();
        }

        public Terminal ConnectGalneNorAccountToTerm(long? terminalLocationId)
        {
            return null;
        }

        public bool UnprovisionTerm()
        {
            return false;
        }

        public Terminal GetLoginDetail(int? courseId, string terminalName)
        {
            return null;
        }

        public Terminal GetLoginDetailByLoginUser(int? courseId, string loginUser)
        {
            return null;
        }

        public void UpdateLogInDate()
        {
        }

        /// <summary>
        /// Puts a setting pushed by the server into the stored course, replacing the one of the
        /// same name; table names the list it belongs to, and only "Setting" is kept here.
        /// </summary>
        public void UpdateDbGlobal(Setting data, string table)
        {
            var course = DataAccess.GetSelectedCourse();
            if (data == null || table != "Setting" || course == null)
                return;
            course.Setting = (course.Setting ?? new List<Setting>()).Where(s => s.Name != data.Name).ToList();
            course.Setting.Add(data);
            _ = DataAccess.SaveSelectedCourse(JsonConvert.SerializeObject(course));
        }
    }
}
