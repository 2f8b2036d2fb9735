/*
 * Writes and reads a single buff element over the network as its integer type followed by its
 * arrays. On receive, the add path creates a new cached buff for that type and starts it on the
 * target. The replace path updates an existing cached buff in place, or falls back to adding and
 * starting one when none exists. Both replace cases then notify the component's update listeners.
 */
using Mirror;

namespace SolvaVo.FreeBlades
{
    public partial class BuffComponent
    {
        public static void SerializeBuffElement(NetworkWriter onSerializeWriter, BuffElement buffElement)
        {
            // The type id has to come first, because the readers use it to find or create the
            // element before they read its arrays.
            onSerializeWriter.WriteInt32(buffElement.type);
            BuffElement.SerializeArrays(onSerializeWriter, buffElement);
        }

        /// <summary>
        /// If AddBuffCached returns null, the arrays that follow the id are not read from the
        /// stream.
        /// </summary>
        public static void DeserializeBuffElementAddBuffCached(NetworkReader onDeserializeReader, BuffComponent buffComponent, IBuffTarget target)
        {
            int buffId = onDeserializeReader.ReadInt32();
            BuffElement buffElement = buffComponent.AddBuffCached(buffId);
            if (buffElement != null)
            {
                BuffElement.DeserializeArrays(onDeserializeReader, buffElement, true);
                buffElement.DoStart(target);
            }
        }

        public static void DeserializeBuffElementReplaceBuffCached(NetworkReader onDeserializeReader, BuffComponent buffComponent, IBuffTarget target)
        {
            int buffId = onDeserializeReader.ReadInt32();
            BuffElement buffElement = buffComponent.GetBuffCached(buffId);
            if (buffElement != null)
            {
                // Existing element: arrays are read with the flag false, and DoStart is not called
                // again.
                BuffElement.DeserializeArrays(onDeserializeReader, buffElement, false);
                buffComponent.ActionUpdateBuff(buffElement);
            }
            else
            {
                buffElement = buffComponent.AddBuffCached(buffId);
                if (buffElement != null)
                {
                    // New element: arrays are read with the flag true, and DoStart is called
                    // before listeners are notified, matching the add path.
                    BuffElement.DeserializeArrays(onDeserializeReader, buffElement, true);
                    buffElement.DoStart(target);
                    buffComponent.ActionUpdateBuff(buffElement);
                }
            }
        }
    }
}
