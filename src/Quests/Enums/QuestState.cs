/*
 * Quest lifecycle stages. None is the default zero value.
 */
namespace Quests.Enums
{
    public enum QuestState
    {
        None,
        Awake,
        Start,
        Finished,
        Done
    }
}
