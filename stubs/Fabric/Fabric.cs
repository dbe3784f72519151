// Stand-in for the Fabric Crashlytics SDK: its init components, Initialize (logs the kits it finds
// initialised in the scene) and Crash (throws, as a test crash). Nothing is reported anywhere.
using System;
using System.Linq;

namespace Fabric.Internal
{
    public class FabricInit : UnityEngine.MonoBehaviour { }
}

namespace Fabric.Internal.Crashlytics
{
    public class CrashlyticsInit : UnityEngine.MonoBehaviour { }
}

namespace Fabric.Crashlytics
{
    public class Crashlytics
    {
        public static void Crash() { throw new Exception("Crashlytics test crash"); }
    }
}

namespace Fabric.Runtime
{
    public class Fabric
    {
        public static void Initialize()
        {
            var kits = new[] { typeof(global::Fabric.Internal.FabricInit), typeof(global::Fabric.Internal.Crashlytics.CrashlyticsInit) }
                .Where(kit => UnityEngine.Object.FindObjectsOfType(kit).Length > 0).Select(kit => kit.Name);
            UnityEngine.Debug.Log("[Fabric] Initialized kits: " + string.Join(", ", kits));
        }
    }
}
