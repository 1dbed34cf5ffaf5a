/*
 * Empty class that SaveController registers under the statistic key.
 */
namespace DataProvider.Game
{
    public class Statistic : IPrefSave {
        
    }
}
