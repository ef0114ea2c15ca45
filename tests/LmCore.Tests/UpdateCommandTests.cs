using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Xunit;

namespace LmCore.Tests
{
    /// <summary>
    /// Undoing an edit after the marking file has been saved.
    /// </summary>
    public class UpdateCommandTests
    {
        [Fact]
        public void UndoAfterSaveLeavesTheFileToBeSaved()
        {
            var manager = new MarkingDataManager();
            var step = new StepSetting { X = 100 };
            var moved = step.CreateClone<StepSetting>();
            moved.X = 200;
            var command = new UpdateCommand(manager, step, moved, true);
            command.Do();
            // The save clears the flag, as the save processes do.
            manager.IsNeedToSaveMarkingFile = false;

            command.Undo();

            Assert.Equal(100, step.X);
            Assert.True(manager.IsNeedToSaveMarkingFile);
        }
    }
}
