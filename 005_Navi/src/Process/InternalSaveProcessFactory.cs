using System.Linq;
using Navi.Utilities;
using LmCore;

namespace Navi.Process
{
 /// <summary>
 /// Saving process class corresponding to each offline online case.
 /// </summary>
 internal class InternalSaveProcessFactory {

  #region Static methods
  /// <summary>
  /// Returns the instance of this class.
  /// </summary>
  /// <returns>The instance of this class.</returns>
  internal static InternalSaveProcessFactory GetInstance() {
    // Creation is not synchronized, but the factory holds no instance state, so an extra instance
    // would behave the same.
    return instance ?? (instance = new InternalSaveProcessFactory());
  }
  #endregion

  #region ProcessTokenSet Methods
  /// <summary>
  /// Creates the saving process that matches the selected host.
  /// </summary>
  /// <param name="msgrProxy">Messenger proxy.</param>
  /// <returns>The class instance of the corresponding class.</returns>
  internal InternalSaveProcessBase? CreateSaveProcess(MessengerProxy msgrProxy) {
    InternalSaveProcessBase? processor = null;
    // No selected host yields null, which callers treat as nothing to save. Online takes
    // precedence over backup edit, and anything else is offline editing.
    if (SelectedHostHolder.SelectedHost is not null) {
      if (SelectedHostHolder.IsOnline) {
        processor = new OnlineEditSaveProcess(msgrProxy);
      }
      else if (SelectedHostHolder.IsBackupEdit) {
        processor = new BackupEditSaveProcess(msgrProxy);
      }
      else {
        processor = new OfflineEditSaveProcess(msgrProxy);
      }
    }
    return processor;
  }
  #endregion

  #region Private constructors
  /// <summary>
  /// Prevents a default instance of the <see cref="InternalSaveProcessFactory" /> class from being created.
  /// </summary>
  private InternalSaveProcessFactory() {
  }
  #endregion

  #region Fields
  /// <summary>
  /// Instance reference.
  /// </summary>
  private static InternalSaveProcessFactory? instance;
  #endregion
 }
}
