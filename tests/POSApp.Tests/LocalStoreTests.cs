using POSApp.Data.Repository;
using Xunit;

namespace POSApp.Tests
{
    public class LocalStoreTests
    {
        [Fact]
        public void EnvironmentIsSavedOverwrittenAndRemovedInTheLocalStore()
        {
            DataAccess.SaveEnvironmentIntoDbBeforeLogin("CC7");
            Assert.Equal("CC7", DataAccess.GetSavedEnvironmentIntoDb());

            DataAccess.SaveEnvironmentIntoDbBeforeLogin("CC16");
            Assert.Equal("CC16", DataAccess.GetSavedEnvironmentIntoDb());

            DataAccess.DeleteEnvironmentIntoDb();
            Assert.Equal(string.Empty, DataAccess.GetSavedEnvironmentIntoDb());
        }
    }
}
