/*
 * Keeps one chained delegate for each EventID: RegisterEvent adds a handler to the chain,
 * UnRegisterEvent takes it off, and SendEvent calls the whole chain with the given args, in the
 * order the handlers were registered.
 */
using System.Collections.Generic;

/// <summary>
/// Sends game events to the handlers registered for their id.
/// </summary>
public class EventManager : MonoSingleton<EventManager>
{
    public enum EventID
    {
        UpdateLocalizationText,
        PlayOpeningMovie,
        TipAds,
        UpdateVioletAmountWindow,
        HomeTopUpdateBp,
        SetCurrentPartner,
        SettingsEnableMoonMoon,
        SettingsGesture,
        UpdatePartnerSkillBuff
    }

    public delegate void EventHandler(params object[] args);

    private Dictionary<EventID, EventHandler> dicEvent = new Dictionary<EventID, EventHandler>();

    public void RegisterEvent(EventID id, EventHandler handler)
    {
        EventHandler handlers = null;
        dicEvent.TryGetValue(id, out handlers);
        // Adding to a null delegate gives just the new handler, so the first registration needs no
        // special case; registering the same handler twice makes it run twice on each send.
        dicEvent[id] = handlers + handler;
    }

    public void UnRegisterEvent(EventID id, EventHandler handler)
    {
        EventHandler handlers = null;
        if (dicEvent.TryGetValue(id, out handlers))
        {
            // Removal drops the last matching entry; removing the final handler stores null, which
            // SendEvent checks for before calling.
            dicEvent[id] = handlers - handler;
        }
    }

    public void SendEvent(EventID id, params object[] args)
    {
        EventHandler handlers = null;
        if (dicEvent.TryGetValue(id, out handlers) && handlers != null)
        {
            handlers(args);
        }
    }
}
