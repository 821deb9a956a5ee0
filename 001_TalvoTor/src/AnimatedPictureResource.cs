/*
 * Builds ordered lists of animation frames from the project's embedded image resources, one list
 * for each machine state. The three methods are static and share no state, so they can be called
 * in any order. Each call creates a new list, so a caller can reorder or trim its own list without
 * changing what later calls return.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TalvoTor
{
    class AnimatedPictureResource
    {
        /// <summary>
        /// Returns 13 frames, anim1 through anim13; the list order is the playback order, so a new
        /// frame must be inserted at its place in the sequence.
        /// </summary>
        static public List<Image> OperationImageList()
        {
            List<Image> imgList = new List<Image>() { Properties.Resources.s_machine_anim1, Properties.Resources.s_machine_anim2, 
                Properties.Resources.s_machine_anim3, Properties.Resources.s_machine_anim4, Properties.Resources.s_machine_anim5, 
                Properties.Resources.s_machine_anim6, Properties.Resources.s_machine_anim7, Properties.Resources.s_machine_anim8, 
                Properties.Resources.s_machine_anim9, Properties.Resources.s_machine_anim10, Properties.Resources.s_machine_anim11, 
                Properties.Resources.s_machine_anim12, Properties.Resources.s_machine_anim13};
            return imgList;
        }
        /// <summary>
        /// Returns ten paused frames in numbered order.
        /// </summary>
        static public List<Image> PauseImageList()
        {
            List<Image> imgList = new List<Image>() { Properties.Resources.s_machine_paused1, Properties.Resources.s_machine_paused2, 
                Properties.Resources.s_machine_paused3, Properties.Resources.s_machine_paused4, Properties.Resources.s_machine_paused5, 
                Properties.Resources.s_machine_paused6, Properties.Resources.s_machine_paused7, Properties.Resources.s_machine_paused8, 
                Properties.Resources.s_machine_paused9, Properties.Resources.s_machine_paused10};
            return imgList;
        }
        /// <summary>
        /// Returns ten degassing frames; the frame count differs between states, so a player should
        /// use each list's Count rather than a fixed total.
        /// </summary>
        static public List<Image> DegasImageList()
        {
            List<Image> imgList = new List<Image>() { Properties.Resources.s_machine_degas1, Properties.Resources.s_machine_degas2, 
                Properties.Resources.s_machine_degas3, Properties.Resources.s_machine_degas4, Properties.Resources.s_machine_degas5, 
                Properties.Resources.s_machine_degas6, Properties.Resources.s_machine_degas7, Properties.Resources.s_machine_degas8, 
                Properties.Resources.s_machine_degas9, Properties.Resources.s_machine_degas10};
            return imgList;
        }
    }
    
}
