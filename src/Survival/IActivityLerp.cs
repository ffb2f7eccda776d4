/*
 * Extends an activity with a use check, a press that returns a float, and a release.
 */
namespace Survival
{
	public interface IActivityLerp : IActivity
	{
		bool IsUse();
		float Press();
		void Release();
	}
}
