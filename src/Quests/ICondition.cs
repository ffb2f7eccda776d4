/*
 * A condition contract with setup, teardown, and actual and complete checks.
 */
namespace Quests
{
    public interface ICondition
    {
        void Initialize();
        void Destroy();

        bool IsActual();
        bool IsComplete();
    }
}
