/*
 * Pairs a constant key string with a settable gauge identifier.
 */
namespace FennoVan
{
    public class GaugeColorsParms
    {
        public const string Key = "GaugeColor";
        /// <summary>
        /// Public mutable field; defaults to zero until assigned.
        /// </summary>
        public long GaugeId;
    }
}
