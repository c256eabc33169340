// Stand-in for the Authorize.Net SDK's Environment: which gateway (sandbox or production) requests go to.
namespace AuthorizeNet
{
    public class Environment
    {
        public static readonly Environment SANDBOX = new Environment("sandbox");
        public static readonly Environment PRODUCTION = new Environment("production");

        private readonly string name;

        private Environment(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
