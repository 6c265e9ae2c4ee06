/*
 * Wraps the Istrategy given at construction and returns whatever SQL its BuidSQL produces.
 */
namespace GalraNo.DataAccess.ClinicalChart
{
  public class Builder
    {
        private Istrategy strategy;

        public Builder(Istrategy strategy)
        {
            this.strategy = strategy;
        }

        public string getSQL()
        {
            return strategy.BuidSQL();
        }
    }
}
