/*
 * Pairs a fixed string key, "AppColors", with a public IsNavigateHome flag that defaults to false.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace FennoVan
{
    public class AppColorsParms
    {
        public const string Key = "AppColors";
        public bool IsNavigateHome;
    }
}
