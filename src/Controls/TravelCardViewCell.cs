/*
 * ViewCell that carries one settable image-name string beside its base cell.
 */
namespace IxdaLix.Controls;
public class TravelCardViewCell : ViewCell
{
    public string ShareContextImageName { get; set; }
}
