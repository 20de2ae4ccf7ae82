/*
 * Holds the publisher identity and package family names of the Windows App SDK runtime. A module
 * initializer runs the deployment manager before other code in the assembly. It asks the manager
 * to show UI on error. If initialization does not report Ok, the process exits.
 */
namespace Microsoft.WindowsAppSDK.Runtime
{
    internal class Identity
    {
        internal const string Publisher = "CN=Microsoft Corporation, O=Microsoft Corporation, L=Redmond, S=Washington, C=US";
        /// <summary>
        /// This id is the suffix of each package family name below.
        /// </summary>
        internal const string PublisherId = "8wekyb3d8bbwe";
    }
}

namespace Microsoft.WindowsAppSDK.Runtime.Packages
{
    internal class Framework
    {
        internal const string PackageFamilyName = "Microsoft.WindowsAppRuntime.1.7_8wekyb3d8bbwe";
    }

    internal class Main
    {
        internal const string PackageFamilyName = "MicrosoftCorporationII.WinAppRuntime.Main.1.7_8wekyb3d8bbwe";
    }

    internal class Singleton
    {
        internal const string PackageFamilyName = "MicrosoftCorporationII.WinAppRuntime.Singleton_8wekyb3d8bbwe";
    }
}

namespace Microsoft.Windows.ApplicationModel.WindowsAppRuntime.Common
{
    internal class AutoInitialize
    {
        /// <summary>
        /// The runtime calls a ModuleInitializer method once when the module loads, before other
        /// code in that module runs.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void InitializeWindowsAppSDK()
        {
            // Forwards to the class of the same name in the DeploymentManagerCS namespace.
            Microsoft.Windows.ApplicationModel.WindowsAppRuntime.DeploymentManagerCS.
              AutoInitialize.AccessWindowsAppSDK();
        }
    }
}

namespace Microsoft.Windows.ApplicationModel.WindowsAppRuntime.DeploymentManagerCS
{
    using Microsoft.Windows.ApplicationModel.WindowsAppRuntime;

    internal class AutoInitialize
    {
        internal static void AccessWindowsAppSDK()
        {
            // https://learn.microsoft.com/en-us/windows/windows-app-sdk/reference/bootstrapper-cpp/bootstrap-c-cpp-packaged-app
            DeploymentResult result = DeploymentManager.Initialize(Options);
            // Any status other than Ok ends the process here.
            if (result.Status != DeploymentStatus.Ok)
            {
                // The process exit code is the HResult of the extended error from the deployment
                // result.
                System.Environment.Exit(result.ExtendedError.HResult);
                System.Environment.FailFast("WindowsAppRuntime.DeploymentManager.Initialize error 0x{hr:X}");
            }
        }

        /// <summary>
        /// Builds a new options object on each read, with OnErrorShowUI set so that a failed
        /// initialization shows UI.
        /// </summary>
        internal static DeploymentInitializeOptions Options
        {
            get
            {
                // https://learn.microsoft.com/en-us/windows/windows-app-sdk/reference/c-cpp/struct-microsoft-windows-applicationmodel-winsdkdeploymentmanager-deploymentinitializeoptions\
                DeploymentInitializeOptions onError = new()
                {
                    OnErrorShowUI = true
                };
                return onError;
            }
        }
    }
}
