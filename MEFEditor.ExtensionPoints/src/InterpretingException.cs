/*
 * Exception raised while interpreting that carries an optional source position of the error. Only
 * the constructor can set that position, and it stays null when none is given.
 */
using System;

namespace MEFEditor.ExtensionPoints {
  public class InterpretingException : Exception {
    public InterpretingException(string description, IPosition position=null)
      : base(description) {
      this.ErrorPosition=position;
    }

    private IPosition fErrorPosition;
    public IPosition ErrorPosition {
      get { return fErrorPosition; }
      private set { fErrorPosition=value; }
    }
  }
}
