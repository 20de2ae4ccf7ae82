/*
 * Three formats; with no explicit values, Live is 0, OnDemand 1, QASession 2.
 */
namespace apps.Models
{
    public enum Format
    {
        Live,
        OnDemand,
        QASession
    }
}
