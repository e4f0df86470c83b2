/*
 * Contract for sources that fill a Section tree with stored assets.
 */
namespace Asiter
{
   public interface DataReader
   {
      bool LoadAssets(Section IntoNode);
   }
}
