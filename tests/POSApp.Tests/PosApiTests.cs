using System.Net;
using POSApp.Config;
using POSApp.Data.Repository;
using RestSharp;
using Xunit;

namespace POSApp.Tests
{
    [Collection("POS API")]
    public class PosApiTests
    {
        [Fact]
        public void CustomerSearchSendsItsQueryAndHeadersAndHandsBackTheAnswer()
        {
            RestConfig.APIUserTokenValue = "user-token";
            using (var api = new LocalApi("{\"Status\":1}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.SearchCustomer2("smith", "42", done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.SearchCustomer, api.Path);
                Assert.Equal("smith", api.Query["searchText"]);
                Assert.Equal("42", api.Query["courseId"]);
                Assert.Equal("test-api-key", api.Headers[RestConfig.ApiKey]);
                Assert.Equal("user-token", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal("1.0.0", api.Headers[RestConfig.POSVersionKey]);
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("{\"Status\":1}", response.Content);
            }
        }
    }
}
