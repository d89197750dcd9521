// Stand-in for the usage-statistics client library (JaldeMex.SutContracts): names the product and
// group that a statistics value belongs to. Written from this program's calls; sends nothing anywhere.
using System;

namespace JaldeMex.SutContracts
{
    public class GroupSelector
    {
        private readonly string name;

        public GroupSelector(Guid productCode, string productVersion, string groupName)
        {
            name = string.Format("{0:B}/{1}/{2}", productCode, productVersion, groupName);
        }

        public override string ToString()
        {
            return name;
        }
    }
}
