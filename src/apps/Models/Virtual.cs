/*
 * Stores one virtual presentation proposal. It has the same speaker, category, history and fee
 * fields as Presentation, but none of its address, audience or contact fields. Name, email,
 * presentation title and description are required.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models
{
    public class Virtual
    {
        [ScaffoldColumn(false)]
        public int Id { get; set; }
        [Required]
        public string Name { get; set; }
        public string CyterelNumber { get; set; }
        public string Organization { get; set; }
        public string WorkTelephone { get; set; }
        [Required]
        [EmailAddress]
        public string Email { get; set; }
        public string SpeakerBiography { get; set; }
        [Required]
        public string PresentationTitle { get; set; }
        /// <summary>
        /// Independent flags: any combination may be set, and nothing in this class links
        /// Category_Other to the PresentationCategoryOther text.
        /// </summary>
        public bool Category_LegislationCompliance { get; set; }
        public bool Category_Technology { get; set; }
        public bool Category_SeniorManagementLeadership { get; set; }
        public bool Category_PayrollBestPractices { get; set; }
        public bool Category_ManagingPayroll { get; set; }
        public bool Category_Government { get; set; }
        public bool Category_GlobalPayrollIssuesandTrendsGIGEconomy { get; set; }
        public bool Category_LeadershipStrategies { get; set; }
        public bool Category_ComplianceHRandPayroll { get; set; }
        public bool Category_BenefitsandCompensation { get; set; }
        public bool Category_PersonalandProfessionalDevelopment { get; set; }
        public bool Category_AmericanPayroll { get; set; }
        public bool Category_Other { get; set; }
        public string PresentationCategoryOther { get; set; }
        [Required]
        public string PresentationDescription { get; set; }
        /// <summary>
        /// A plain bool, so an unanswered history question binds as false; PresentationHistoryYes
        /// is kept whatever the flag says.
        /// </summary>
        public bool PresentationHistory { get; set; }
        public string PresentationHistoryYes { get; set; }
        public string FeeDetails { get; set; }
        /// <summary>
        /// Defaults to the server's local time at construction and is hidden from scaffolding.
        /// </summary>
        [ScaffoldColumn(false)]
        public DateTime SubmittedOn { get; set; } = DateTime.Now;
    }
}
