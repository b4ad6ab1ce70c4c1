/*
 * Names the vpFactory pairing of cutting strategies with their builders and adds no members.
 */
using RenlaNia.CuttingStrategy.Factory;
using RenlaNia.Data;

namespace RenlaNia.CuttingStrategy.Factory
{
    public sealed class CuttingStrategyFactory : vpFactory<IRenlaNiaCuttingStrategy, CuttingStrategyBuilder>
    {
    }
}
