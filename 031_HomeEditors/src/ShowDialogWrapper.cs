/*
 * Shows a form modally on a new thread while the calling thread polls a volatile flag every 200 ms
 * until the form closes, then joins that thread.
 */
using System.Windows.Forms;
using System.Threading;

namespace Home.Editors
{
    public class ShowDialogWrapper
    {
        volatile bool _formClosed;

        private void DoWork( object formObject )
        {
            _formClosed = false;
            (formObject as Form).ShowDialog();           
            _formClosed = true;
        }

        public void ShowDialog( Form form )
        {
            Thread t = new Thread( new ParameterizedThreadStart( DoWork ) );
            t.Start( form );

            while( !_formClosed )
            {
                Thread.Sleep( 200 );
            }

            t.Join();
        }
    }
}
