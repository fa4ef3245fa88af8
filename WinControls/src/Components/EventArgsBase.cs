/*
 * Carries an event payload in Argument and, when given, the sending object in Source; the
 * one-argument constructor leaves Source null.
 */
using System;
using System.Windows.Forms;

namespace WinControls.Components
{
    public class EventArgsBase : EventArgs
    {
        public object Argument { get; private set; }
        public object Source { get; private set; }

        public EventArgsBase(object argument)
        {
            this.Argument = argument;
            this.Source = null;
        }

        public EventArgsBase(object source, object argument)
        {
            this.Argument = argument;
            this.Source = source;
        }

        /// <summary>
        /// Argument must hold an object[]; otherwise the cast throws, and an index outside the
        /// array throws too.
        /// </summary>
        public object GetArgument(int index)
        {
            return ((object[])this.Argument)[index];
        }
    }
}
