/*
 * Private nested holder for one gauge entry, pairing a list position with the gauge's id,
 * dashboard gauge type and display name.
 */
using System.Xml.Serialization;

namespace FennoVan;

public partial class GaugeCustomize : BasePage, IQueryAttributable
{
    private class GaugeList
    {
        public int Index;
        public long GaugeId;
        public BfVehicleDash.GaugeTypes GaugeType;
        public string GaugeName;
    }
}
