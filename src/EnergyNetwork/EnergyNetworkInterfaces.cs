/*
 * Contracts for energy network parts that supply, use or receive charge; receivers also report
 * their limit.
 */
namespace EnergyNetwork
{
    public interface IProvider
    {
        void provide();
    }

    public interface IConsumer
    {
        void consume(Charge amount);
    }

    public interface IReciever
    {
        void recieve(Charge amount);
        Charge get_limit();
    }
}
