/*
 * Schedules local notifications for seven fixed delays after the current moment, from twelve hours
 * to thirty days. Their text and on/off flags come from the remote config's "notifications"
 * section, under keys such as "12-hours". enable cancels every scheduled notification and then
 * schedules one for each slot whose config sets "enabled" to true; disable only cancels.
 */
using Prime31;

public static class LocalNotifications
{
	public enum LocalNotificationSlots
	{
		TwelveHours,
		OneDay,
		TwoDays,
		ThreeDays,
		SevenDays,
		FourteenDays,
		ThirtyDays,
		NULL_VALUE
	}

	/// <summary>
	/// Schedules one notification per enabled slot, replacing those scheduled before.
	/// </summary>
	public static void enable()
	{
		disable();
		// The loop runs from TwelveHours up to but not including NULL_VALUE, so NULL_VALUE marks
		// the end of the slots and is never scheduled.
		for (LocalNotificationSlots slot = LocalNotificationSlots.TwelveHours; slot < LocalNotificationSlots.NULL_VALUE; slot++)
		{
			if (slotIsEnabled(slot))
			{
				// The slot's message is passed for both text arguments, and its key is passed
				// last.
				EtceteraAndroid.scheduleNotification(getSecondsForSlot(slot), getActionForSlot(slot), getMessageForSlot(slot), getMessageForSlot(slot), getKeyForSlot(slot));
			}
		}
	}//enable
	
	public static void disable()
	{
		EtceteraAndroid.cancelAllNotifications();
	}//disable

	/// <summary>
	/// Returns seconds from now; for example, TwoDays is 2 × 24 × 3600 = 172800. ThirtyDays is
	/// handled by the default case.
	/// </summary>
	private static long getSecondsForSlot( LocalNotificationSlots slot )
	{
		long hour = 60 * 60;
		switch( slot )
		{
			case LocalNotificationSlots.TwelveHours: return 12 * hour;
			case LocalNotificationSlots.OneDay: return 24 * hour;
			case LocalNotificationSlots.TwoDays: return 2 * 24 * hour;
			case LocalNotificationSlots.ThreeDays: return 3 * 24 * hour;
			case LocalNotificationSlots.SevenDays: return 7 * 24 * hour;
			case LocalNotificationSlots.FourteenDays: return 14 * 24 * hour;
			default: return 30 * 24 * hour;
		}
	}

	private static Properties getTargetNotifcationConfig( LocalNotificationSlots slot )
	{

		Properties	config = RemoteConfig.instance.Get("config");
		Properties	notifications = config.GetProperties("notifications");
		
		if (notifications == null) { return new Properties(); }

		string notificationKey = getKeyForSlot(slot);

		// Only NULL_VALUE or an unknown slot gives a null key.
		if (notificationKey == null){ return new Properties(); }

		// An absent slot key gives an empty Properties too (with a warning), so message and action
		// read as empty strings.
		return notifications.GetProperties(notificationKey);
		

	}


	public static string getMessageForSlot( LocalNotificationSlots slot )
	{

		
		Properties targetNotification = getTargetNotifcationConfig(slot);

		return targetNotification.GetString( "message" );
		
		
	}

	public static string getActionForSlot( LocalNotificationSlots slot )
	{

		
		Properties targetNotification = getTargetNotifcationConfig(slot);

		return targetNotification.GetString( "action" );
		
		
	}

	public static bool getEnabledForSlot( LocalNotificationSlots slot )
	{
		
		Properties targetNotification = getTargetNotifcationConfig(slot);

		if (targetNotification == null) { return false; }
		// A slot without an "enabled" entry stays off, so a notification is scheduled only when
		// the config turns it on.
		if (!targetNotification.ContainsKey("enabled")) { return false; }

		return targetNotification.GetBool("enabled");
		
		
	}


	public static bool slotIsEnabled( LocalNotificationSlots slot )
	{

		return LocalNotifications.getEnabledForSlot(slot);
	}
	
	public static string getKeyForSlot( LocalNotificationSlots slot )
	{
		switch( slot )
		{
			case LocalNotificationSlots.TwelveHours:
		
				return "12-hours";			
			
			case LocalNotificationSlots.OneDay:
		
				return "1-day";			
			
			case LocalNotificationSlots.TwoDays:
					
				return "2-days";			
			
			case LocalNotificationSlots.ThreeDays:
				
				return "3-days";			
	
			case LocalNotificationSlots.SevenDays:
				
				return "7-days";			
			
			case LocalNotificationSlots.FourteenDays:
				
				return "14-days";			
				
			case LocalNotificationSlots.ThirtyDays:
				
				return "30-days";			
			
			case LocalNotificationSlots.NULL_VALUE:
		
			default:
				
				break;
		}
		
		return null;
	}
}
