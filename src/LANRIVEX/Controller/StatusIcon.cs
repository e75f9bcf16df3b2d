/*
 * Holds two UISprite references, m_icon and m_turn, both null until assigned.
 */
using UnityEngine;

namespace LANRIVEX.Controller
{
    public class StatusIcon
    {
        public UISprite m_icon = null;
        public UISprite m_turn = null;
    }

}
