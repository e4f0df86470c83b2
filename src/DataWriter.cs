/*
 * Contract for targets that persist a Section tree and its assets.
 */
namespace Asiter
{
   public interface DataWriter
   {
      void SaveAssets(Section from_node);
   }
}
