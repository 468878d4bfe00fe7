/*
 * ViewCell subclass that adds no behavior beyond its base type.
 */
namespace IxdaLix.Controls;
public class NoSelectColorViewCell : ViewCell
{
    public NoSelectColorViewCell()
    {
    }
}
