namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// 	<para>Base interface for unstructured input engine objects, whose strokes carry no input units.</para>
    /// </summary>
    public interface IUnstructuredInput : IInput
    {
    }
}
