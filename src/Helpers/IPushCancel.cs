/*
 * Declares one operation that cancels a push identified by integer id.
 */
namespace ZensaLin.Helpers
{
    public interface IPushCancel
    {
        void CancelPush(int id);
    }
}
