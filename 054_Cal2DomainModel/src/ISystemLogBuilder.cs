/*
 * Contract for an object that produces a SystemLog through Build.
 */
namespace Cal2.DomainModel
{
    public interface ISystemLogBuilder
    {
        SystemLog Build();
    }
}
