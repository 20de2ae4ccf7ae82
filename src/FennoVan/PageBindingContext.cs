/*
 * Provides one shared PageBindingContext, created on the first read of Instance and reused
 * afterwards.
 */
using System.Runtime.CompilerServices;

namespace FennoVan
{
    public class PageBindingContext
    {
        private static PageBindingContext _Instance;
        public static PageBindingContext Instance
        {
            get { return _Instance ?? (_Instance = new PageBindingContext()); }
        }
    }
}
