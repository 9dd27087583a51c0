/*
 * Configures JSON support; one flag decides registration as the text serializer.
 */
namespace AD
{
    public interface IJsonConfig
    {
        bool RegisterAsTextSerializer { get; }
    }
}
