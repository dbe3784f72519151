/*
 * Sets up crash reporting by instantiating the Fabric prefab under this plugin's object, adding
 * any missing init components to its first two children, then initializing; it also adds
 * debug-menu buttons when both feature flags allow.
 */
using UnityEngine;
using Fabric.Crashlytics;

public class OGCrashlytics : BasePlugin, IOGCrashlytics
{
	public OGCrashlytics()
	{
	}

	public override void Init()
    {
		var go = GameObject.Instantiate(Resources.Load<GameObject>("Fabric"), this.gameObject.transform);
		// Renames the instance, so "Fabric(Clone)" becomes "~Fabric".
		go.name = "~" + go.name.Replace("(Clone)", string.Empty);

		// The prefab must have at least two children.
		var crashlytics = go.transform.GetChild(0);
		if (crashlytics.GetComponent<Fabric.Internal.FabricInit>() == null)
		{
			crashlytics.gameObject.AddComponent<Fabric.Internal.FabricInit>();
		}

		var crashlyticsInit = go.transform.GetChild(1);
		if (crashlyticsInit.GetComponent<Fabric.Internal.Crashlytics.CrashlyticsInit>() == null)
		{
			crashlyticsInit.gameObject.AddComponent<Fabric.Internal.Crashlytics.CrashlyticsInit>();
		}

		// Runs only after both components are guaranteed present.
		Fabric.Runtime.Fabric.Initialize();
    }

	public override void _RegisterBackdoor()
	{
		// Buttons appear only when both flags are true.
		if (!OGKey.EnableAllTech || !OGKey.EnableOGCrashlytics)
		{
			return;
		}

		TechMgr.Backdoor.AddTitle("[ OGCrashlytics ]");
		TechMgr.Backdoor.AddSpacing();
		TechMgr.Backdoor.AddButton("Fabric Initialize", Fabric.Runtime.Fabric.Initialize);
		TechMgr.Backdoor.AddButton("Test Crash", Crashlytics.Crash);
	}
}
