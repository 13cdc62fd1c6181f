/*
 * Two-button text carousel over Location values, used to pick a clan's location.
 */
namespace Selrolor.Social
{
    using Selrolor.UI;

    public class LocationCarousel : TwoButtonsTextCarousel<Location> { }
}
