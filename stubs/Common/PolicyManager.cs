// Stand-in for the collector service's common library: holds the policy that the host hands it.
namespace Intel.IXMEBEX.Common
{
    public class PolicyManager
    {
        private static readonly PolicyManager s_Instance = new PolicyManager();

        public static PolicyManager Instance
        {
            get { return s_Instance; }
        }

        public PolicyContent Policy { get; set; }
    }
}
