/*
 * Keeps undo and redo histories as two stacks of states. newState records the state from before a
 * change. undo and redo each swap the current state for the top of the opposite stack, and the
 * remaining methods only inspect the stacks.
 */
using System.Collections;

namespace myreminders
{
    public class SUndoRedo {
        private Stack ust, rst;

        public SUndoRedo() {
            ust = new Stack();
            rst = new Stack();
         }

        public SUndoRedo(int initialCapacity) {
            ust = new Stack(initialCapacity);
            rst = new Stack(initialCapacity);
        }

        public object peekAtUndo() { return ust.Count==0? null : ust.Peek(); }
        public object peekAtRedo() { return rst.Count==0? null : rst.Peek(); }

        /// <summary>
        /// Any new change empties the redo stack, so redo is possible only right after undo.
        /// </summary>
        public void newState (object oldState) {
            ust.Push(oldState);
            rst.Clear();
        }

        public object undo(object currentState) {
            // On an empty stack it returns null without pushing currentState, so both stacks stay
            // as they were.
            if( ust.Count==0 ) return null;
		    rst.Push( currentState );
		    return ust.Pop();
	    }

        public object redo(object currentState) {
            if( rst.Count==0 ) return null;
		    ust.Push( currentState );
		    return rst.Pop();
	    }

        public int UCount() {
		    return ust.Count;
	    }
        public int RCount() {
		    return rst.Count;
	    }
        public string ToStr() { return "U: [" + ust.Count + " elements]  R: [" + rst.Count + " elements]"; }
        public string opUndoToString() {
            string ops="";
            // ToArray lists the top of the stack first, so the newest entry comes first, one per
            // line.
            object[] us = ust.ToArray();
            for (int i=0;i<us.Length;i++)
                ops+=us[i] + "\n";
            return "UNDO:\n" + ops;
        }
        public string opRedoToString() {
            string ops="";
            object[] us = rst.ToArray();
            for (int i=0;i<us.Length;i++)
                ops+=us[i] + "\n";
            return "REDO:\n" + ops;
        }
        public void Clear() { ust.Clear();  rst.Clear();}
    }
}
