/*
 * Names the roles a part can take within an energy network.
 */
using UnityEngine;

public enum ENERGY_NETWORK_ROLE
{
    CONDUCTOR,
    // Special
    PROVIDER,
    RECEIVER,
    CONSUMER,
    ACCUMULATOR
};
