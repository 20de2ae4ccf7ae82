/*
 * Holds the shared using directives of the Razor view-imports page: the app and page namespaces,
 * localization, Entity Framework Core, data annotations, expressions, assembly loading, hosting,
 * static files, options, mail (System.Net.Mail, MailKit, MimeKit), ClosedXML spreadsheets, view
 * models and models. Razor applies the namespaces from a _ViewImports file to every page in its
 * folder and below, so those pages can use these types without their own using lines. The class
 * itself renders nothing and exposes only the standard injected helper properties.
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
#line 1 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using apps;

#line default
#line hidden
#nullable disable

#nullable restore
#line 2 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using apps.Pages;

#line default
#line hidden
#nullable disable

#nullable restore
#line 4 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.Localization;

#line default
#line hidden
#nullable disable

#nullable restore
#line 6 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using Microsoft.EntityFrameworkCore;

#line default
#line hidden
#nullable disable

#nullable restore
#line 7 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using System.ComponentModel.DataAnnotations;

#line default
#line hidden
#nullable disable

#nullable restore
#line 8 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using System.Linq.Expressions;

#line default
#line hidden
#nullable disable

#nullable restore
#line 9 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using System.Runtime.Loader;

#line default
#line hidden
#nullable disable

#nullable restore
#line 10 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using Microsoft.AspNetCore.Hosting;

#line default
#line hidden
#nullable disable

#nullable restore
#line 11 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using Microsoft.AspNetCore.StaticFiles;

#line default
#line hidden
#nullable disable

#nullable restore
#line 12 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using Microsoft.AspNetCore.StaticFiles.Infrastructure;

#line default
#line hidden
#nullable disable

#nullable restore
#line 13 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using Microsoft.Extensions.Options;

#line default
#line hidden
#nullable disable

#nullable restore
#line 16 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using System.Net.Mail;

#line default
#line hidden
#nullable disable

#nullable restore
#line 18 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using MailKit;

#line default
#line hidden
#nullable disable

#nullable restore
#line 19 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using MimeKit;

#line default
#line hidden
#nullable disable

#nullable restore
#line 20 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using ClosedXML.Excel;

#line default
#line hidden
#nullable disable

#nullable restore
#line 24 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using global::apps.ViewModels;

#line default
#line hidden
#nullable disable

#nullable restore
#line 25 "/Users/dranezo/Desktop/assignment/flightplandatabase2024/src/apps/Pages/_ViewImports.cshtml"
using global::apps.Models;

#line default
#line hidden
#nullable disable

    /// <summary>
    /// The identifier attribute lets the Razor runtime find this class by the path
    /// "/Pages/_ViewImports.cshtml". CreateNewOnMetadataUpdate tells hot reload to replace the type
    /// with a new one rather than edit it in place.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/_ViewImports.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages__ViewImports : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        /// <summary>
        /// The body is empty, so running this page writes no output. With no await inside, the
        /// returned task is already complete when the method returns.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
        }
        #pragma warning disable 1998
        /// <summary>
        /// This and the four properties below are filled by the view activator from dependency
        /// injection after the page is created. The private setters stop page code from reassigning
        /// them. This one builds ModelExpression values, such as those that tag helpers take from
        /// asp-for attributes.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        /// <summary>
        /// Generates URLs to pages, actions and routes, relative to the current request.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IUrlHelper Url { get; private set; }
        /// <summary>
        /// Invokes view components by name or type and returns their rendered content.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IViewComponentHelper Component { get; private set; }
        /// <summary>
        /// Serializes objects to JSON, for example to embed data in script blocks.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IJsonHelper Json { get; private set; }
        /// <summary>
        /// Typed with dynamic because this page declares no model type, so model members resolve
        /// only at run time.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute] public IHtmlHelper<dynamic> Html { get; private set; }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
