using System;
using System.Runtime.InteropServices;
using System.Threading;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Task = System.Threading.Tasks.Task;

namespace MEFEditor
{
    /// <summary>
    /// The package of MEF Editor: it loads with the shell, takes its DTE and shows the tool window.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [ProvideToolWindow(typeof(MyToolWindow))]
    [ProvideAutoLoad(VSConstants.UICONTEXT.ShellInitialized_string, PackageAutoLoadFlags.BackgroundLoad)]
    [Guid("51678bef-bedb-4af3-80d8-a4b6cfa1f5af")]
    public sealed class MEFEditorPackage : AsyncPackage
    {
        /// <summary>
        /// DTE of the shell, which MyControl hands to the Globals services.
        /// </summary>
        public static DTE2 dte2;

        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
            dte2 = await GetServiceAsync(typeof(SDTE)) as DTE2;
            await ShowToolWindowAsync(typeof(MyToolWindow), 0, true, cancellationToken);
        }
    }
}
