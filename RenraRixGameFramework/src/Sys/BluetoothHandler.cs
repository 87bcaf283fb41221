/*
 * Declares a handler type whose only member is an empty constructor.
 */
namespace RenraRix.GameFramework.Sys
{
    public class BluetoothHandler
    {
        public BluetoothHandler()
        {

        }
    }
}
