using System.Linq;
using ChromeCompany.Sheets;
using Xunit;

namespace ChromeCompany.Tests
{
    public class SheetsTests
    {
        [Fact]
        public void GunRowsHaveDistinctIds()
        {
            Assert.Equal(Guns.All.Length, Guns.All.Select(g => g.id).Distinct().Count());
        }
    }
}
