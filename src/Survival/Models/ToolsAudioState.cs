/*
 * Tool audio states. None is the default zero value.
 */
namespace Survival.Models
{
    public enum ToolsAudioState
    {
        None,
        InAction,
        Action,
        DoneOutAction,
        FailOutAction,
    }
}
