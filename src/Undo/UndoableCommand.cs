using System;

namespace dorronor.Undo
{
    #region Class UndoableCommand
    /// <summary>
    /// A command class implementation.  You cannot instantiate this class as it
    /// is abstract.  You must derive a class from it.
    /// </summary>
    public abstract class UndoableCommand
    {
        /// <summary>
        /// The work interface called to perform a command.  In this method you
        /// must do all the work for your command.  It is called first when the
        /// user performs an action and ONLY first.  Redo is called if the user
        /// Redoes and action.
        /// </summary>
        public abstract void Do();

        /// <summary>
        /// Defines the Undo interface everyone needs to implement.
        /// </summary>
        public abstract void Undo();

        /// <summary>
        /// Defines a Redo interface to use if you want to do optimizations for
        /// redo.
        /// </summary>
        public abstract void Redo();

        /// <summary>
        /// A read-only property that return a string that briefly describes your
        /// action.  This object is loaded into the System.Windows.Forms.ToolStripMenuItem
        /// for Undo and Redo, so it should be short.
        /// </summary>
        public abstract String Action
        {
            get;
        }
        /// <summary>
        /// Determines if the action performed is valid for the Undo stack.  This is
        /// an instance based start since some things might cause you to not perform
        /// the action at all.  The default implementation returns true.
        /// </summary>
        /// <returns>true if action taken and put on stack, false otherwise.</returns>
        public virtual Boolean IsValid()
        {
            return (true);
        }
    }
    #endregion Class UndoableCommand
}
