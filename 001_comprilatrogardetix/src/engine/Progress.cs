namespace com.prilatro.gardetix.engine
{
    /// <summary> Progress method.</summary>
    /// <param name="amountDone"> . </param>
    /// <param name="amountToDo"> . </param>
    /// <returns> . </returns>
    public delegate bool Progress(uint amountDone, uint amountToDo);
}
