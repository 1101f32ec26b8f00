using UnityEngine;
using Xunit;

namespace ChromeCompany.Tests
{
    public class LoadTests
    {
        [Fact]
        public void AwakeMakesTheHiddenRootWithHitchAndRig()
        {
            Game.Start();
            var root = GameObject.Find("ChromeCompany");
            Assert.NotNull(root);
            Assert.Equal(HideFlags.HideAndDontSave, root.hideFlags);
            Assert.NotNull(root.GetComponent<Hitch>());
            Assert.NotNull(root.GetComponent<Rig>());
        }
    }
}
