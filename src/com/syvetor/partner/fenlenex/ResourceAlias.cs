global using Resource = com.syvetor.partner.fenlenex.Resource;
