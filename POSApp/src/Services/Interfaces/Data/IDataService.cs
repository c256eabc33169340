using System.Collections.Generic;
using System.Threading.Tasks;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Printing;

namespace POSApp.Services.Interfaces.Data
{
    /// <summary>
    /// The terminal's lookups and provisioning: course, users, locations, printers, settings and
    /// signage of the terminal, and the login records of the terminal's users. Each lookup
    /// returns null when the data cannot be had, and callers skip their step then.
    /// </summary>
    public interface IDataService
    {
        Task<Course> GetCourseAsync(int courseId);
        Task<CourseVariable> GetCourseVariablesAsync(int? courseId);
        IEnumerable<Course> GetCourses();
        IEnumerable<TerminalLocation> GetTerminalLocations();
        ObservableCollectionExt<CourseUser> GetCourseUsers();
        IEnumerable<Setting> GetSettings();
        IEnumerable<PrintGroup> GetPrintGroups();
        IEnumerable<Printer> GetPrinters();
        List<PrinterConnection> GetPrinterConnections(int printGroupNameId);
        IEnumerable<PrintMessage> GetPrintMessages();
        Task<IEnumerable<SignageImage>> GetImagesForTerminalAsync(int? terminalId);
        IEnumerable<TermExtPricing> GetExtPricingForTermNo(int termNo);
        Terminal ConnectGalneNorAccountToTerm(long? terminalLocationId);
        bool UnprovisionTerm();
        Terminal GetLoginDetail(int? courseId, string terminalName);
        Terminal GetLoginDetailByLoginUser(int? courseId, string loginUser);
        void UpdateLogInDate();
        void UpdateDbGlobal(Setting data, string table);
    }
}
