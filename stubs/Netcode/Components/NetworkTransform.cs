// Stand-in for Netcode for GameObjects' NetworkTransform (Unity.Netcode.Components), written from
// what src/ calls: only who has authority over the transform; nothing is synchronised.
namespace Unity.Netcode.Components
{
    public class NetworkTransform : NetworkBehaviour
    {
        protected virtual bool OnIsServerAuthoritative()
        {
            return true;
        }

        public bool IsServerAuthoritative()
        {
            return OnIsServerAuthoritative();
        }
    }
}
