using System.Collections.Generic;
using Zenject;

namespace Spreadsheets.Stepables
{
    /// <summary>
    /// Steps every IStepable of the scene each frame, skipping the paused ones.
    /// </summary>
    public class Stepper : ITickable
    {
        private readonly List<IStepable> _stepables;

        public Stepper(List<IStepable> stepables)
        {
            _stepables = stepables;
        }

        public void Tick()
        {
            foreach (var stepable in _stepables)
            {
                if (!stepable.IsPaused)
                {
                    stepable.Step();
                }
            }
        }
    }
}
