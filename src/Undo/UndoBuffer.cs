/*
 * Keeps a linear history of commands so they can be undone and redone, with _idx splitting the
 * list into applied commands before it and redoable ones from it onward. Do, Undo and Redo each
 * first call Validate to drop commands that report themselves invalid, then move _idx, and finally
 * reassign CanUndo and CanRedo so their events fire only when availability actually changes.
 */
using System;
using System.Collections.Generic;

namespace dorronor.Undo
{
    public class UndoBuffer
    {
        /// <summary>
        /// 100 is only the initial capacity, not a limit; the history keeps growing.
        /// </summary>
        protected List<UndoableCommand> buffer = new List<UndoableCommand>(100);
        /// <summary>
        /// Number of applied commands, kept between 0 and buffer.Count.
        /// </summary>
        private int _idx;
        private bool _canUndo;
        private bool _canRedo;
    
        public void Do(UndoableCommand cmd)
        {
            Validate();
            // A new command discards everything redoable: with 5 commands and _idx 3, entries 3
            // and 4 are removed before the new one is appended.
            if (buffer.Count > _idx)
                buffer.RemoveRange(_idx, buffer.Count - _idx);

            cmd.Do();

            buffer.Add(cmd);
            _idx = buffer.Count;

            // Assigning the freshly computed getter value to the private setter compares it with
            // the cached flag and raises the event only on change.
            CanRedo = CanRedo;
            CanUndo = CanUndo;
        }
        
        public void Undo()
        {
            Validate();
            if (!CanUndo) return;
            
            // Decrement first, so the command undone is the last applied one, now at _idx.
            _idx--;
            buffer[_idx].Undo();
            
            CanRedo = CanRedo;
            CanUndo = CanUndo;
        }
        
        public void Redo()
        {
            Validate();
            if (!CanRedo) return;
            
            // Redo the first redoable command, then count it as applied.
            buffer[_idx].Redo();
            _idx++;
            
            CanRedo = CanRedo;
            CanUndo = CanUndo;
        }
        
        public void Validate()
        {
            // Walks backward so removals don't shift indices still to visit; a removed entry below
            // _idx also lowers _idx, e.g. _idx 3 with entry 1 invalid becomes 2.
            for (int i = buffer.Count - 1; i >= 0; i--)
            {
                if (!buffer[i].IsValid())
                {
                    buffer.RemoveAt(i);
                    if (i < _idx)
                        _idx--;
                }
            }

            CanRedo = CanRedo;
            CanUndo = CanUndo;
        }
        
        public event EventHandler CanUndoChanged;
        public event EventHandler CanRedoChanged;
        
        public bool CanUndo 
        {   
            get
            {
                return _idx > 0;
            }
            private set
            {
                if (_canUndo != value)
                {
                    _canUndo = value;
                    OnCanUndoChanged();
                }
            }
        }
        
        public bool CanRedo
        {  
            get
            {
                return _idx < buffer.Count;
            }
            private set
            {
                if (_canRedo != value)
                {
                    _canRedo = value;
                    OnCanRedoChanged();
                }
            }
        }
        
        public int Count
        {  
            get
            {
                return buffer.Count;
            }
        }

        public string UndoAction
        {
            get
            {
                string action = string.Empty;
                if(CanUndo)
                    action = buffer[_idx - 1].Action;
                return action;
            }
        }

        public string RedoAction
        {
            get
            {
                string action = string.Empty;
                if (CanRedo)
                    action = buffer[_idx].Action;
                return action;
            }
        }
        
        protected virtual void OnCanUndoChanged ()
        {
            if (CanUndoChanged != null)
                CanUndoChanged (this, new EventArgs ());
        }
        
        protected virtual void OnCanRedoChanged ()
        {
            if (CanRedoChanged != null)
                CanRedoChanged (this, new EventArgs ());
        }
        
        ~UndoBuffer()
        {
            buffer.Clear();
            _idx = 0;
        }
    }
}
