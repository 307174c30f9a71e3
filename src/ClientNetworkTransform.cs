/*
 * Makes the transform owner-authoritative, so the owning client's movement is synchronised.
 */
using Unity.Netcode.Components;

public class ClientNetworkTransform : NetworkTransform
{
    protected override bool OnIsServerAuthoritative()
    {
        return false;
    }
}
