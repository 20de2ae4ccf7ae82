/*
 * Ties a Razor page class to the "/Pages/YearEnd.cshtml" identifier and derives it from the Razor
 * Pages Page base. The part shown holds one private helper that sends the localizer's "Choose"
 * entry to the page output through the base page's Write method.
 */
namespace apps.Pages
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
#pragma warning disable 1591

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/YearEnd.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed partial class Pages_YearEnd : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 219
        /// <summary>
        /// Casts this to RazorPageBase so the call binds to its Write method, which receives the
        /// value returned by indexing Localizer with the "Choose" key.
        /// </summary>
        private async global::System.Threading.Tasks.Task __RazorDirectiveTokenHelpers__() {
            ((global::Microsoft.AspNetCore.Mvc.Razor.RazorPageBase)this).Write(
#nullable restore
#line 1 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/YearEnd.cshtml"
                                                        Localizer["Choose"]

#line default
#line hidden
#nullable disable
            );
        }
        #pragma warning restore 219
    }
}
#pragma warning restore 1591
