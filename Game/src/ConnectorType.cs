/*
 * Connector kinds; CheckConnections pairs MALE connectors with FEMALE ones.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ConnectorType
{
	NONE,
	MALE,
	FEMALE
}
