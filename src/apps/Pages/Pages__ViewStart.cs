/*
 * Supplies the Razor view-start page, which runs before each page in its folder and below. Its one
 * task is to set the layout those pages render inside. It repeats the same using directives as the
 * view imports, so the same types are in scope here, and exposes the same injected helpers. A
 * change to Layout here affects every page it covers, unless a page assigns its own Layout.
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
#nullable restore
#line 1 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using apps;

#line default
#line hidden
#nullable disable

#nullable restore
#line 2 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using apps.Pages;

#line default
#line hidden
#nullable disable

#nullable restore
#line 4 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using Microsoft.AspNetCore.Mvc.Localization;

#line default
#line hidden
#nullable disable

#nullable restore
#line 6 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using Microsoft.EntityFrameworkCore;

#line default
#line hidden
#nullable disable

#nullable restore
#line 7 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using System.ComponentModel.DataAnnotations;

#line default
#line hidden
#nullable disable

#nullable restore
#line 8 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using System.Linq.Expressions;

#line default
#line hidden
#nullable disable

#nullable restore
#line 9 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using System.Runtime.Loader;

#line default
#line hidden
#nullable disable

#nullable restore
#line 10 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using Microsoft.AspNetCore.Hosting;

#line default
#line hidden
#nullable disable

#nullable restore
#line 11 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using Microsoft.AspNetCore.StaticFiles;

#line default
#line hidden
#nullable disable

#nullable restore
#line 12 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using Microsoft.AspNetCore.StaticFiles.Infrastructure;

#line default
#line hidden
#nullable disable

#nullable restore
#line 13 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using Microsoft.Extensions.Options;

#line default
#line hidden
#nullable disable

#nullable restore
#line 16 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using System.Net.Mail;

#line default
#line hidden
#nullable disable

#nullable restore
#line 18 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using MailKit;

#line default
#line hidden
#nullable disable

#nullable restore
#line 19 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using MimeKit;

#line default
#line hidden
#nullable disable

#nullable restore
#line 20 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using ClosedXML.Excel;

#line default
#line hidden
#nullable disable

#nullable restore
#line 24 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using global::apps.ViewModels;

#line default
#line hidden
#nullable disable

#nullable restore
#line 25 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
using global::apps.Models;

#line default
#line hidden
#nullable disable

    /// <summary>
    /// Registers the class under "/Pages/_ViewStart.cshtml" so the Razor runtime can match it to
    /// that path. Hot reload swaps in a new type on edits rather than patching this one.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/_ViewStart.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages__ViewStart : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        /// <summary>
        /// Runs ahead of each covered page. It writes nothing, so its only effect is the Layout
        /// assignment below.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 3 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewStart.cshtml"
  
    // The name is found through the usual view search locations, such as Pages/Shared. If no view
    // named _Layout can be found, rendering fails when the layout is looked up. A page that sets
    // Layout itself, or sets it to null, overrides this value.
    Layout = "_Layout";

#line default
#line hidden
#nullable disable
        }
        #pragma warning disable 1998
        /// <summary>
        /// Set by dependency injection through the view activator, like the other injected
        /// properties below. It creates ModelExpression objects for tag helpers bound with asp-for.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        /// <summary>
        /// Builds links to pages, actions and routes for the current request.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IUrlHelper Url { get; private set; }
        /// <summary>
        /// Renders view components from within the page.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IViewComponentHelper Component { get; private set; }
        /// <summary>
        /// Turns objects into JSON text for use in markup or scripts.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IJsonHelper Json { get; private set; }
        /// <summary>
        /// Uses a dynamic model because this page has no declared model type, so member access is
        /// checked only at run time.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IHtmlHelper<dynamic> Html { get; private set; }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
