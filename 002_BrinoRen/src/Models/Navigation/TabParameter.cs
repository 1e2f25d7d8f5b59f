/*
 * Carries the index of the tab to select when navigating.
 */
namespace BrinoRen.Models.Navigation
{
    public class TabParameter
    {
        public int TabIndex { get; set; }
    }
}
