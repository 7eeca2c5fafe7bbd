/*
 * Static helpers that broadcast named Messenger messages telling decal animators to start, stop or
 * switch sequence all together. Each message is sent with DONT_REQUIRE_LISTENER.
 */
using UnityEngine;

public static class DecalAnimatorPool
{
    public static void startAll()
    {
        Messenger.Broadcast("DecalAnimatorPool_StartAll", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public static void stopAll()
    {
        Messenger.Broadcast("DecalAnimatorPool_StopAll", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public static void setSequence(string name)
    {
        Messenger<string>.Broadcast("DecalAnimatorPool_SetSequenceByName", name, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public static void setSequence(int index)
    {
        Messenger<int>.Broadcast("DecalAnimatorPool_SetSequenceByIndex", index, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
