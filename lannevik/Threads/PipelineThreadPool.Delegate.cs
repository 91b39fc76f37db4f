/*
 * Callback receiving the PipelineThreadPool member involved and an untyped data object.
 */
namespace lannevik.Threads
{
    public delegate void PipelineCallbackDelegate(PipelineThreadPool Member, object Data);
}
