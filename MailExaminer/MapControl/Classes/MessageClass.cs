/*
 * An empty internal class with no members.
 */
namespace MapControl.Classes
{
    class MessageClass
    {
    }
}
