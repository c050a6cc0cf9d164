/*
 * Draws the carousel's page dots. Initialize reuses the existing pageMark as page 0, clones it
 * once for each further page under the same parent, then selects page 0. SetSelectedPage gives one
 * dot the selected colour and all the others the unselected colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlleTro
{
    public class CarouselPagerControllerUnityUI : MonoBehaviour
    {
        public Image pageMark;
        public Color selectedColor = Color.white;
        public Color unselectedColor = Color.gray;

        /// <summary>
        /// Filled only by Initialize; with a count of 0 it stays empty and SetSelectedPage changes
        /// nothing.
        /// </summary>
        private List<Image> pages = new List<Image>();

        public void Initialize(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Image page = i == 0 ? pageMark : Instantiate(pageMark);
                page.transform.SetParent(pageMark.transform.parent);
                pages.Add(page);
            }
            SetSelectedPage(0);
        }

        public void SetSelectedPage(int index)
        {
            for (int i = 0; i < pages.Count; i++)
            {
                // An index outside 0 to Count-1 leaves every page unselected.
                pages[i].color = i == index ? selectedColor : unselectedColor;
            }
        }
    }
}
