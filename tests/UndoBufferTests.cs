/*
 * Exercises UndoBuffer through a helper command that appends a name to a shared list on Do and
 * Redo and removes it on Undo, so the list's contents show which commands are in effect. Each test
 * drives the buffer through a sequence of Do, Undo, Redo or Validate calls, then checks Count,
 * CanUndo, CanRedo, the UndoAction and RedoAction labels, the change events and the list itself.
 */
using System.Collections.Generic;
using dorronor.Undo;
using Xunit;

namespace dorronor.Tests
{
    /// <summary>
    /// UndoBuffer with a command that adds its name to a list.
    /// </summary>
    public class UndoBufferTests
    {
        #region Class AddCommand
        /// <summary>
        /// Test helper: adds its name to a list, and removes it again on undo.
        /// </summary>
        private class AddCommand : UndoableCommand
        {
            /// <summary>
            /// This is the test's own list, passed in, so every command of a test writes into the
            /// same list that the asserts read.
            /// </summary>
            private List<string> _list;
            private string _name;

            public AddCommand(List<string> pList, string pName)
            {
                _list = pList;
                _name = pName;
                // New commands start valid; a test clears Valid afterwards to make Validate drop
                // that command.
                Valid = true;
            }

            public bool Valid { get; set; }

            public override void Do() { _list.Add(_name); }
            /// <summary>
            /// List.Remove drops only the first equal entry, so with duplicate names Undo removes
            /// the earliest one.
            /// </summary>
            public override void Undo() { _list.Remove(_name); }
            public override void Redo() { _list.Add(_name); }
            /// <summary>
            /// The name doubles as the label the buffer reports in UndoAction and RedoAction.
            /// </summary>
            public override string Action { get { return _name; } }
            public override bool IsValid() { return Valid; }
        }
        #endregion Class AddCommand

        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test starts with an
        /// empty list and an empty buffer.
        /// </summary>
        private List<string> _list = new List<string>();
        private UndoBuffer _buffer = new UndoBuffer();

        [Fact]
        public void DoUndoRedo()
        {
            _buffer.Do(new AddCommand(_list, "a"));
            _buffer.Do(new AddCommand(_list, "b"));
            Assert.Equal("b", _buffer.UndoAction);
            Assert.False(_buffer.CanRedo);

            _buffer.Undo();
            Assert.Equal(new[] { "a" }, _list);
            Assert.Equal("a", _buffer.UndoAction);
            Assert.Equal("b", _buffer.RedoAction);

            _buffer.Redo();
            Assert.Equal(new[] { "a", "b" }, _list);
            Assert.True(_buffer.CanUndo);
            // With nothing left to redo, RedoAction is the empty string rather than null.
            Assert.Equal("", _buffer.RedoAction);
        }

        [Fact]
        public void UndoAndRedoWithNothingToDoLeaveAllAsItIs()
        {
            // On an empty buffer both calls are expected to change nothing and not throw.
            _buffer.Undo();
            _buffer.Redo();

            Assert.False(_buffer.CanUndo);
            Assert.Equal("", _buffer.UndoAction);
            Assert.Equal(0, _buffer.Count);
        }

        [Fact]
        public void ANewCommandAfterAnUndoDropsTheRedoTail()
        {
            _buffer.Do(new AddCommand(_list, "a"));
            _buffer.Do(new AddCommand(_list, "b"));
            _buffer.Undo();

            // Doing c while b waits for redo discards b: the buffer holds a and c, and the list
            // becomes a, c.
            _buffer.Do(new AddCommand(_list, "c"));

            Assert.Equal(2, _buffer.Count);
            Assert.False(_buffer.CanRedo);
            _buffer.Undo();
            Assert.Equal(new[] { "a" }, _list);
            Assert.Equal("a", _buffer.UndoAction);
            Assert.Equal("c", _buffer.RedoAction);
        }

        [Fact]
        public void ChangeEventsComeOnlyWhenTheFlagChanges()
        {
            int undoChanges = 0;
            int redoChanges = 0;
            _buffer.CanUndoChanged += (s, e) => undoChanges++;
            _buffer.CanRedoChanged += (s, e) => redoChanges++;

            _buffer.Do(new AddCommand(_list, "a"));
            _buffer.Do(new AddCommand(_list, "b"));
            // Only the first Do turns CanUndo from false to true; the second leaves it true, so
            // one event.
            Assert.Equal(1, undoChanges);
            Assert.Equal(0, redoChanges);

            _buffer.Undo();
            _buffer.Undo();
            // The first Undo turns CanRedo true, the second turns CanUndo false; each flag raises
            // exactly one more event.
            Assert.Equal(2, undoChanges);
            Assert.Equal(1, redoChanges);
        }

        [Fact]
        public void ValidateDropsInvalidCommandsBelowAndAboveThePosition()
        {
            AddCommand a = new AddCommand(_list, "a");
            AddCommand c = new AddCommand(_list, "c");
            AddCommand d = new AddCommand(_list, "d");
            _buffer.Do(a);
            _buffer.Do(new AddCommand(_list, "b"));
            _buffer.Do(c);
            _buffer.Do(d);
            _buffer.Undo();
            // The buffer now holds a and b below the position and c and d above it for redo, and
            // the list is a, b.
            _buffer.Undo();

            a.Valid = false;
            d.Valid = false;
            // Validate removes the invalid a from the undo side and d from the redo side, leaving
            // b below and c above.
            _buffer.Validate();

            Assert.Equal(2, _buffer.Count);
            Assert.Equal("b", _buffer.UndoAction);
            Assert.Equal("c", _buffer.RedoAction);
            _buffer.Undo();
            // Only b was left to undo, so after one Undo nothing remains below the position.
            Assert.False(_buffer.CanUndo);
        }
    }
}
