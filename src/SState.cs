/*
 * Pairs a saved XML state with the name of the operation that produced it; ToString returns that
 * name for lists.
 */
namespace myreminders
{
	public class SState {
        private string xmlString;
        private string lastOperation;
		public SState () {}
        public SState(string xml, string op) { xmlString=xml; lastOperation=op; }
        public string getState() {return xmlString;}
        public void setState(string s) {xmlString=s;}
        public void setOp(string op) { lastOperation=op; }
        public string getOp() { return lastOperation; }
        public override string ToString(){ return lastOperation;}
	}
}
