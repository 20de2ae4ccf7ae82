/*
 * Defines the page class behind the Sponsors Razor page, whose model is ExhibitorModel. The
 * framework fills its helper properties after construction, and ViewData and Model read the typed
 * model back through PageContext. A per-instance TagHelperRunner and a set of static attribute
 * values describe the sponsor form's markup: validation and label classes, option values for days,
 * size ranges and province or territory codes, and input types. The attribute values are static
 * readonly, so every instance and every request shares one copy of each, and none of them changes
 * after type initialization.
 */
using Microsoft.AspNetCore.Mvc;

namespace apps.Pages.Conference
{
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Conference/Sponsors.cshtml")]
    [System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed partial class Pages_Conference_Sponsors : Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 1998
        /// <summary>
        /// RazorInject marks this property for the framework to assign from the request's services
        /// when it activates the page. The private setter keeps other code from replacing it, so it
        /// is null until activation.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        
        /// <summary>
        /// The helper is typed to ExhibitorModel, so expression-based helpers resolve member names
        /// against that model type.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<apps.Pages.Conference.ExhibitorModel> Html { get; private set; }
        /// <summary>
        /// The null-conditional operator returns null when PageContext is unset, instead of
        /// throwing. The reference cast throws InvalidCastException if the context holds view data
        /// that was built for a different model type.
        /// </summary>
        public Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<apps.Pages.Conference.ExhibitorModel> ViewData => (Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<apps.Pages.Conference.ExhibitorModel>)PageContext?.ViewData;
        /// <summary>
        /// This dereferences ViewData without a null check, so reading Model before PageContext is
        /// assigned throws NullReferenceException. Read it only during a request.
        /// </summary>
        public apps.Pages.Conference.ExhibitorModel Model => ViewData.Model;
        #pragma warning restore 1998
        
        #line hidden
        
        
        
        
        
        
            /// <summary>
            /// This field is per instance, not static, so each page object gets its own runner and
            /// no runner state is shared between concurrent requests.
            /// </summary>
            private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();

        /// <summary>
        /// The constructor does nothing; the injected properties are still null here and are
        /// assigned afterward, so no code placed here can use them.
        /// </summary>
        public Pages_Conference_Sponsors()
        {
        }

        #line hidden
        /// <summary>
        /// Values wrapped in HtmlString are written out without HTML encoding, while plain string
        /// values such as those of the value attributes below are encoded. The last argument only
        /// chooses the quote character used around the value.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new Microsoft.AspNetCore.Html.HtmlString("text-danger"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new Microsoft.AspNetCore.Html.HtmlString("control-label"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// This entry and the next supply the literal strings true and false as option values. A
        /// field bound to them receives text that must parse as a boolean.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_3 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "true", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_4 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "false", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// SingleQuotes makes this class value render inside single quotes rather than double. The
        /// markup is otherwise equivalent.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_5 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new Microsoft.AspNetCore.Html.HtmlString("form-select"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.SingleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_6 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new Microsoft.AspNetCore.Html.HtmlString("form-control w-50"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// A hidden input carries its value back on submit without showing it to the user.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_7 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("type", "hidden", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The fixed id SessionDays lets script or a label target this element by that exact name.
        /// Renaming it breaks any such reference.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_8 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("id", new Microsoft.AspNetCore.Html.HtmlString("SessionDays"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// This and the next two entries are the three day choices, Wednesday to Friday, posted as
        /// the day names themselves.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_9 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "Wednesday", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_10 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "Thursday", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_11 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "Friday", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_12 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new Microsoft.AspNetCore.Html.HtmlString("form-control"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// These five size values are contiguous text labels rather than numbers. For example, 599
        /// falls under 200-599, 600 under 600-999, and anything from 1600 up under 1600+. The
        /// posted value is the label string, so code reading it must match these exact texts.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_13 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "Under 200", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_14 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "200-599", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_15 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "600-999", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_16 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "1000-1599", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_17 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "1600+", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// This begins thirteen two-letter codes: the ten Canadian provinces in alphabetical order
        /// through SK, then the three territories NT, NU and YT. Adding or reordering entries
        /// changes the option order shown to users.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_18 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "AB", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_19 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "BC", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_20 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "MB", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_21 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "NB", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_22 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "NL", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_23 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "NS", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_24 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "ON", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_25 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "PE", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_26 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "QC", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_27 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "SK", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_28 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "NT", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_29 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "NU", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_30 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "YT", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// maxlength caps typing at eight characters in the browser only. A request sent outside
        /// the form can still carry a longer value, so any limit the server needs must be checked
        /// there as well.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_31 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("maxlength", new Microsoft.AspNetCore.Html.HtmlString("8"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.SingleQuotes);
        /// <summary>
        /// Radio inputs that share a name allow only one checked value, so exactly one choice is
        /// posted when one is selected and none otherwise.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_32 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("type", "radio", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// d-inline keeps the label on the same line as its input instead of stacking it.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_33 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new Microsoft.AspNetCore.Html.HtmlString("d-inline control-label"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_34 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new Microsoft.AspNetCore.Html.HtmlString("form-check-input"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Unchecked checkboxes send nothing on submit, so a missing field in the posted data means
        /// unchecked.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_35 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("type", "checkbox", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.SingleQuotes);
        /// <summary>
        /// required is an HTML boolean attribute: its presence alone makes the field mandatory in
        /// the browser, so the value true has no effect, and changing it to false would still
        /// require the field.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_36 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("required", new Microsoft.AspNetCore.Html.HtmlString("true"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// method post makes the form submit its fields in the request body to the page's post
        /// handler rather than in the query string.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_37 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("method", "post", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
    }
}
