/*
 * Tests the precondition service returned by the factory. A check registered for one stage runs
 * once when that stage is executed and its flag is returned. The uninstall stage, which has
 * nothing registered in this test, gives CONTINUE. When two checks are registered for the same
 * stage, the first one's flag is the result.
 */
using ixroza.Applications.Installer.Extensibility;
using Xunit;

namespace Apps.Tests.Installer
{
    public class PreconditionServiceTests
    {
        [Fact]
        public void RunsTheRegisteredCheckOfAStageAndGivesBackItsVerdict()
        {
            IPreconditionService service = PreconditionServiceFactory.GetPreconditionServiceInstance();
            int calls = 0;
            service.RegisterInstallPrecondtionDelegate(() => { calls++; return PreConditionBasedInstallationFlag.ABORT; });

            Assert.Equal(PreConditionBasedInstallationFlag.ABORT, service.ExecutePreConditionDelegate(ExecutablePreconditions.INSTALLPRECONDITION));
            // Counting calls shows the delegate ran exactly once for one execution of its stage.
            Assert.Equal(1, calls);
            Assert.Equal(PreConditionBasedInstallationFlag.CONTINUE, service.ExecutePreConditionDelegate(ExecutablePreconditions.UNINSTALLPRECONDITION));
        }

        [Fact]
        public void OnlyTheFirstCheckOfAStageDecides()
        {
            IPreconditionService service = PreconditionServiceFactory.GetPreconditionServiceInstance();
            service.RegisterApplyPrecondtionDelegate(() => PreConditionBasedInstallationFlag.CANCEL);
            service.RegisterApplyPrecondtionDelegate(() => PreConditionBasedInstallationFlag.ABORT);

            // CANCEL was registered before ABORT, so CANCEL comes back.
            Assert.Equal(PreConditionBasedInstallationFlag.CANCEL, service.ExecutePreConditionDelegate(ExecutablePreconditions.APPLYPRECONDITION));
        }
    }
}
