/*
 * Bundles one 16-bit lock value into a struct.
 */
namespace WelsaTia.Lib
{
    public struct HidUartLock
    {
        public ushort hidlock;
        public HidUartLock(ushort s_hidlock)
        {
            this.hidlock = 0xff0f;
        }
    }
}
