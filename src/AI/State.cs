namespace AI
{
  /// <summary>
  /// There are no explicit values, so members are numbered 0 to 6 in order. Inserting or reordering
  /// shifts every later value. SmartAI plays the animation clip named after its state.
  /// </summary>
  public enum State
  {
    attack,
    run,
    idle,
    death,
    walk,
    patrol,
    comback
  }
}
