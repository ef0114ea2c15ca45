/*
 * Makes a machine model name the current one in the shared editing context for the lifetime of
 * this object. The constructor records the current name and switches to the model name of the
 * given parameters; disposing restores the recorded name. Dispose is an explicit interface member,
 * so it runs only through an IDisposable reference, such as in a using statement.
 */
using System;
using LmCore.MarkingData;

namespace LmCore.Utility {
    public class MachineParameterContext : IDisposable {
        private bool disposed = false;
        /// <summary>
        /// Holds the model name read before the switch; it is restored on disposal, with null
        /// replaced by an empty string.
        /// </summary>
        private readonly string _oldModelName = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="machineParameters">Target machine parameter</param>
        /// <remarks>Temporarily reflect the specified machine parameter.</remarks>
        public MachineParameterContext(MachineParameters machineParameters) {
            this._oldModelName = this.BeginChange(machineParameters);
        }

        void IDisposable.Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Restores the name at most once. Any exception raised while restoring is swallowed, and
        /// the instance is still marked disposed, so a second Dispose does nothing.
        /// </summary>
        private void Dispose(bool disposing) {
            if (!disposed) {
                try {
                    if (disposing) {
                        // Revert to information before change
                        this.EndChange(this._oldModelName ?? string.Empty);
                    }
                } catch {
                } finally {
                    disposed = true;
                }
            }
        }

        /// <param name="machineParameters">Machine parameter</param>
        /// <returns>Machine model name before change</returns>
        private string BeginChange(MachineParameters machineParameters) {
            // Null parameters throw before any state changes, so a failed constructor leaves the
            // current model name as it was.
            ThrowIf.Null(machineParameters, nameof(machineParameters));
            var service = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
            var currModelName = service.GetCurrentMachineModelName();
            var newModelName = machineParameters.ModelName;
            service.SetCurrentMachineModelName(newModelName);
            return currModelName;
        }

        private void EndChange(string oldModelName) {
            var service = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
            service.SetCurrentMachineModelName(oldModelName);
        }
    }
}
