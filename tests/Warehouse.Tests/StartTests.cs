using System.IO;
using System.Threading;
using Warehouse.Fragments;
using Warehouse.Library;
using Xunit;

namespace Warehouse.Tests
{
    /// <summary>Start-up and the scanner path (issue "Build, start and scan").</summary>
    public class StartTests
    {
        [Fact]
        public void Start_ShowsVersionThenOpensPackingWithTheDrawerBuilt()
        {
            using (var device = new Device())
            {
                string screen = device.Phone.Screen();
                Assert.IsType<NewPacking>(device.Root.mCurrentFragment);
                Assert.Contains("0: Πακετάρισμα, enabled", screen);
                Assert.Contains("basics_code:", screen);
                Assert.Contains("9998: Συγχρονισμός", screen);
                Assert.True(File.Exists(device.DatabasePath));

                device.Phone.Post(() => device.Root.LoadFragment(new Splash(), Resource.Id.menu_packing, "Splash", FragmentDirection.Enter, false));
                string splash = "";
                for (int i = 0; i < 50 && !splash.Contains("textView_version"); i++)
                {
                    Thread.Sleep(20);
                    splash = device.Phone.Screen();
                }
                Assert.Contains("textView_version: 1.0 - 1", splash);
                for (int i = 0; i < 100 && !(device.Root.mCurrentFragment is NewPacking); i++)
                    Thread.Sleep(50);
                Assert.IsType<NewPacking>(device.Root.mCurrentFragment);
            }
        }

        [Fact]
        public void Scan_ReachesPackingAndFindsTheCarpet()
        {
            using (var device = new Device())
            {
                string output = device.Run("scan 202400012345");

                Assert.Contains("[tone] CdmaHighL", output);
                Assert.Contains("[speak] 12345", output);
                Assert.Equal("12345", device.Root.NewPacking.Code.Description.Text);
                Assert.Equal(202400012345, device.Root.NewPacking.CurrentItem.OID);
            }
        }

        [Fact]
        public void Scan_WithUnknownPartner_SaysSo()
        {
            using (var device = new Device())
            {
                string output = device.Run("scan 209900112345");

                Assert.Contains("[speak] Δεν βρέθηκε ο συνεργάτης !", output);
                Assert.Null(device.Root.NewPacking.CurrentItem);
            }
        }
    }
}
