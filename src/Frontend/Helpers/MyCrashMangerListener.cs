/*
 * A HockeyApp crash listener that uploads found crash reports automatically. It tags them with the
 * engine model's PublicId, or null when no model is loaded.
 */
using HockeyApp.Android;
using BackendLibrary.Backend.EngineFolder;

namespace Frontend.Helpers
{
    public class MyCrashMangerListener : CrashManagerListener
    {
		public override bool ShouldAutoUploadCrashes() {
		    return true;
		}

		public override bool OnCrashesFound()
		{
		    return true;
		}

	    public override string UserID
	    {
	        get
	        {
                var model = Engine.Instance.Model;
                if (model == null)
                    return null;
                return model.PublicId.ToString();
            }
        }
	}
}
