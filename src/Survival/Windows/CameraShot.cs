/*
 * Two camera shot distances. Far is the default zero value.
 */
namespace Survival.Windows
{
    public enum CameraShot
    {
        Far,
        Close
    }
}
