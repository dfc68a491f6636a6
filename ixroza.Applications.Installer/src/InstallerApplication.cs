/*
 * Runs the whole installer on the thread Burn calls Run on. Run wraps the engine and the current
 * dispatcher, builds the shared view model and its pages, loads the resource, precondition and
 * distribution plug-ins, and reads the package list. It then attaches commands and engine event
 * handlers, starts detection and pumps the dispatcher. Engine callbacks and button commands all
 * act on that one view model, and the loop ends only when the dispatcher is shut down, after which
 * Run passes the view model's ExitResult to Engine.Quit.
 */
using System.Threading;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ixroza.Applications.Installer;
using ixroza.Applications.Installer.Extensibility;
using ixroza.Applications.Installer.Utils;
using ixroza.Applications.Installer.ViewModels;
using ixroza.Applications.Installer.ViewModels.Command;
using ixroza.Applications.Installer.ViewModels.Event;
using ixroza.Applications.Installer.ViewModels.Extension;
using ixroza.Applications.Installer.Views;

// Burn's managed host (mbahost) reads BootstrapperCore.config beside this assembly, loads the
// assembly it names and creates the class this attribute names.
[assembly: BootstrapperApplication(typeof(InstallerApplication))]

namespace ixroza.Applications.Installer
{
    /// <summary>
    /// The installer as Burn starts it: Burn sets Engine and Command and calls Run on the thread
    /// that becomes the UI thread; when Run returns, the installer has ended.
    /// </summary>
    public sealed class InstallerApplication : BootstrapperApplication
    {
        /// <summary>
        /// Product (system material) number the distribution service knows this product by.
        /// </summary>
        private const string ProductNumber = "11368000";

        protected override void Run()
        {
            // Engine and Command are wrapped behind IBootstrapperEngine, the handle the view model
            // uses to log, set Burn variables, read the command line and quit.
            var bootstrapper = new BootstrapperEngine { Engine = this.Engine, Command = this.Command };
            // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread, so it
            // must be taken here on the Run thread for later Invoke and shutdown calls to reach
            // the UI thread.
            var uiDispatcher = new DispatcherWrapper { CurrentDispatcher = Dispatcher.CurrentDispatcher };
            // Commands raise CanExecuteChanged on the thread they are built on; engine callbacks
            // come on other threads, so they post through this context.
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(uiDispatcher.CurrentDispatcher));

            var viewModel = new ApplicationViewModel(bootstrapper, uiDispatcher);
            var applicationViews = new ApplicationViews(viewModel);
            // Initialize runs with the view model already handed to the views; only afterwards
            // does the view model get the views, whose ApplicationWizards it uses to switch pages.
            applicationViews.Initialize();
            viewModel.ApplicationViews = applicationViews;

            // Plug-ins load before LoadPackageStates because package names are looked up in the
            // external resources; with no resources loaded, names fall back to the bundle data.
            LoadPlugins(viewModel);
            viewModel.LoadPackageStates();
            // Commands are created before the handlers and before ProgressIsThinking is set, so
            // the CanExecute refresh those trigger reaches real commands instead of skipping
            // nulls.
            CreateCommands(viewModel, applicationViews);
            // Handlers are attached before Engine.Detect, so each detection callback already has a
            // handler.
            SubscribeEvents(viewModel, applicationViews);

            // Detection runs while the progress page waits; DetectComplete chooses the first page.
            viewModel.ProgressIsThinking = true;
            viewModel.CurrentWizard = applicationViews.ApplicationWizards[WizardPages.ProgressWizard];
            // Detection results come back through the Detect events subscribed above.
            this.Engine.Detect();

            // In a run without UI no window is shown, but the dispatcher loop below still runs, so
            // engine events and commands are still processed.
            if (!viewModel.WixInformation.InstallerWithoutUI)
            {
                new MainWindow { DataContext = viewModel }.Show();
            }

            // Blocks until ExitExecute calls InvokeShutdown on this dispatcher.
            Dispatcher.Run();
            // The Result value becomes the exit code Burn ends with.
            this.Engine.Quit((int)viewModel.ExitResult);
        }

        /// <summary>
        /// Each external plug-in is initialised only when its load call reports success, so a
        /// failed load skips only that plug-in's Init; the precondition service is created either
        /// way and is passed to the external precondition plug-in only when that plug-in loaded.
        /// </summary>
        private static void LoadPlugins(ApplicationViewModel viewModel)
        {
            var externalResources = new ExternalResources(viewModel);
            externalResources.LoadExternalResourceFile();
            viewModel.ExternalResources = externalResources;

            viewModel.PreconditionService = PreconditionServiceFactory.GetPreconditionServiceInstance();
            var externalPrecondition = new ExternalPrecondition(viewModel, new InstallerInfo(viewModel));
            if (externalPrecondition.LoadExternalPrecondition())
            {
                externalPrecondition.Init(viewModel.PreconditionService);
            }

            var externalDistributionService = new ExternalDistributionService(viewModel);
            if (externalDistributionService.LoadExternalDistributionService())
            {
                // The distribution plug-in receives ProductNumber, the number the distribution
                // service knows this product by.
                externalDistributionService.Init(ProductNumber);
            }
        }

        /// <summary>
        /// Each command object builds a DelegateCommand, exposed as UICommand, and the view model
        /// keeps it; where a command needs it under another of its interfaces, the view model is
        /// passed again as a further argument.
        /// </summary>
        private static void CreateCommands(ApplicationViewModel viewModel, IApplicationViews views)
        {
            viewModel.CancelCommand = new CancelCommand(viewModel, views).UICommand;
            viewModel.ContinueCommand = new ContinueCommand(viewModel, views, viewModel).UICommand;
            viewModel.UninstallCommand = new UninstallCommand(viewModel, views).UICommand;
            viewModel.DisplayInstallerLogCommand = new DisplayInstallerLogCommand(viewModel, views).UICommand;
            viewModel.RestartCommand = new RestartCommand(viewModel, views).UICommand;
            viewModel.UpdateCommand = new UpdateCommand(viewModel, views, viewModel.WixInformation, viewModel).UICommand;
            viewModel.InstallCommand = new InstallCommand(viewModel, views).UICommand;
            viewModel.AppDestinationBrowseCommand = new AppDestinationBrowseCommand(viewModel, views).UICommand;
            viewModel.DataStorageBrowseCommand = new DataStorageBrowseCommand(viewModel, views).UICommand;
            viewModel.RegisterCommand = new RegisterCommand(viewModel, views, viewModel, viewModel).UICommand;
            viewModel.ModifyCommand = new ModifyCommand(viewModel, views, viewModel).UICommand;
            viewModel.DownloadCommand = new DownloadCommand(viewModel, views).UICommand;
            viewModel.EulaCommand = new EulaCommand(viewModel, views, viewModel).UICommand;
            viewModel.DisplayPrivacyPolicyCommand = new DisplayPrivacyPolicyCommand(viewModel, views).UICommand;
            viewModel.DisplayTermOfUseCommand = new DisplayTermOfUseCommand(viewModel, views).UICommand;
            viewModel.DisplayUserManualCommand = new DisplayUserManualCommand(viewModel, views).UICommand;
            viewModel.VNGIDCommand = new VNGIDCommand(viewModel, views, viewModel, viewModel).UICommand;
        }

        /// <summary>
        /// Where one handler object serves several events (plan package, cache, execute progress,
        /// apply), it is created once and attached to each, so those callbacks act on the same
        /// instance.
        /// </summary>
        private void SubscribeEvents(ApplicationViewModel viewModel, IApplicationViews views)
        {
            this.DetectBegin += new DetectBeginEvent(viewModel).BootstrapperDetectBeginEvent;
            this.DetectRelatedBundle += new DetectRelatedBundleEvent(viewModel).BootstrapperDetectRelatedBundleEvent;
            this.DetectUpdateBegin += new DetectUpdateBeginEvent(viewModel).BootstrapperDetectUpdateBeginEvent;
            this.DetectRelatedMsiPackage += new DetectRelatedMsiPackageEvent(viewModel).BootstrapperDetectRelatedMsiPackageEvent;
            this.DetectPackageComplete += new DetectPackageCompleteEvent(viewModel).BootstrapperDetectPackageCompleteEvent;
            this.DetectComplete += new DetectCompleteEvent(viewModel, views, viewModel).BootstrapperDetectCompleteEvent;

            this.PlanBegin += new PlanBeginEvent(viewModel).BootstrapperPlanBeginEvent;
            var planPackageBegin = new PlanPackageBeginEvent(viewModel);
            this.PlanPackageBegin += planPackageBegin.BootstrapperPlanPackageBeginEvent;
            this.PlanRelatedBundle += planPackageBegin.BootstrapperPlanRelatedBundle;
            this.PlanPackageComplete += new PlanPackageCompleteEvent(viewModel).BootstrapperPlanPackageComplete;
            this.PlanComplete += new PlanCompleteEvent(viewModel).BootstrapperPlanCompleteEvent;

            var cache = new CacheEvent(viewModel, viewModel.WixInformation);
            this.CacheBegin += cache.BootstrapperCacheBeginEvent;
            this.CacheAcquireProgress += cache.BootstrapperCacheProgressEvent;
            this.ResolveSource += cache.BootstrapperResolveSourceEvent;
            this.CacheComplete += cache.BootstrapperCacheCompleteEvent;

            var executeProgress = new ExecuteProgressEvent(viewModel);
            this.ExecutePackageBegin += executeProgress.BootstrapperExecutePackageBeginEvent;
            this.ExecuteProgress += executeProgress.BootstrapperExecuteProgressEvent;
            this.Progress += new ProgressEvent(viewModel).BootstrapperProgressEvent;
            this.Error += new ErrorEvent(viewModel).BootstrapperErrorEvent;

            var applyComplete = new ApplyCompleteEvent(viewModel, views, viewModel, viewModel.WixInformation);
            this.ExecutePackageComplete += applyComplete.BoostrapperExecutePackageCompleteEvent;
            this.ApplyComplete += applyComplete.BootstrapperApplyCompleteEvent;
            this.Shutdown += applyComplete.BootstrapperShutdownEvent;
        }
    }
}
