// Stand-in for the usage-statistics client library (JaldeMex.SutContracts): names the product and
// group that a statistics value belongs to. Written from this program's calls; sends nothing anywhere.
using System;

namespace JaldeMex.SutContracts
{
    public class GroupSelector
    {
        public GroupSelector(Guid productCode, string productVersion, string groupName)
        {
            ProductCode = productCode;
            ProductVersion = productVersion;
            GroupName = groupName;
        }

        public Guid ProductCode { get; private set; }

        public string ProductVersion { get; private set; }

        public string GroupName { get; private set; }

        public override string ToString()
        {
            return string.Format("{0:B}/{1}/{2}", ProductCode, ProductVersion, GroupName);
        }
    }
}
