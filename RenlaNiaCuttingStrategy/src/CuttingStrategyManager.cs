/*
 * Passes one new builder for each of the period, length and file-size strategies, in that order,
 * to AddBuilder on the static Factory instance that vpFactory exposes for cutting strategies and
 * their builders.
 */
using RenlaNia.CuttingStrategy.Factory;
using RenlaNia.Data;

namespace RenlaNia.CuttingStrategy
{
    public class CuttingStrategyManager
    {
        public static void Initialize()
        {
            vpFactory<IRenlaNiaCuttingStrategy, CuttingStrategyBuilder>.Factory.AddBuilder(new CuttingStrategyPeriodBuilder());
            vpFactory<IRenlaNiaCuttingStrategy, CuttingStrategyBuilder>.Factory.AddBuilder(new CuttingStrategyLengthBuilder());
            vpFactory<IRenlaNiaCuttingStrategy, CuttingStrategyBuilder>.Factory.AddBuilder(new CuttingStrategyFileSizeBuilder());
        }
    }
}
